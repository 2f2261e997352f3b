namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    /// <summary>
    /// Carries no data. WritePDF returns false, so it adds no PDF output.
    /// </summary>
    class EmfPlusEndOfFile : EmRecord
    {
        public EmfPlusEndOfFile(EMFXmlWriter parent)
            : base(parent)
        {
        }


        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            return false;
        }
    }
}
