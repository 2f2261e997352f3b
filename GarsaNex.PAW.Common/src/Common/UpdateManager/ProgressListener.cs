namespace GarsaNex.PAW.Common.UpdateManager
{
    /// <summary>
    /// Holds the download progress the updater reports and the progress form shows; the shown
    /// percentage never goes back and stays within 0-100.
    /// </summary>
    public class ProgressListener
    {
        private static ProgressListener _instance = new ProgressListener();
        private int _percentage;

        public static ProgressListener Instance
        {
            get { return _instance; }
        }

        public int Percentage
        {
            get { return _percentage; }
        }

        public void ReceiveProgressPercentage(int percentage)
        {
            if (percentage > 100) percentage = 100;
            if (percentage > _percentage) _percentage = percentage;
        }

        public static void Reset()
        {
            _instance = new ProgressListener();
        }
    }
}
