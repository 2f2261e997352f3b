namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusRestore : EmRecord
    {
        public EmfPlusRestore(EMFXmlWriter parent)
            : base(parent) 
        {
            this["StackIndex"] = GetInt32();
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            // Pairs with EmfPlusSave: the same stack index names the saved state to return to.
            GSObject.RestoreState(GetInt32Attribute("StackIndex"));            
            return true;
        }
    }
}
