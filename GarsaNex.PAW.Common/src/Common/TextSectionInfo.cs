namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// A section of text with its position, spacing and artifact flag
	/// </summary>
    public struct TextSectionInfo
    {
        /// <summary>
        /// One section from StringUtility.GetTextSections. Artifact marks a run of repeated
        /// characters. Spacing holds one entry per character of Text, or null.
        /// </summary>
        public string Text;
        public bool Artifact;
        public float PosX;
        public float PosY;
        public float[] Spacing;

        /// <summary>
        /// Constructor
        /// </summary>
        public TextSectionInfo(string text, bool artifact, float posX, float posY, float[] spacing)
        {
            Text = text;
            Artifact = artifact;
            PosX = posX;
            PosY = posY;
            Spacing = spacing;
        }
    }
}
