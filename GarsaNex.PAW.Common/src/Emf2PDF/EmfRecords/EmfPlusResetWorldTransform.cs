namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusResetWorldTransform : EmRecord
    {
        public EmfPlusResetWorldTransform(EMFXmlWriter parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            // Resets the current transform to the identity matrix.
            GSObject.SetCTM(1, 0, 0, 1, 0, 0);
            return false;
        }
    }
}
