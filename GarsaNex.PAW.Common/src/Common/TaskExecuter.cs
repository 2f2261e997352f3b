namespace GarsaNex.PAW.Common
{
    /// <summary>One step of a ProgressDialog run (TaskInfo.EXE).</summary>
    public delegate void TaskExecuter(ProgressDialog pd);
}
