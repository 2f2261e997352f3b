/*
 * Abstract base for parsed EMF objects; it adds an object ID and an overridable Select hook to the
 * reader it inherits from EMFXmlWriter.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public abstract class EmBaseObject : EMFXmlWriter
    {
        private int m_ObjectID;

        public int ObjectID
        {
            get { return m_ObjectID; }
            set { m_ObjectID = value; }
        }

        protected EmBaseObject(EMFXmlWriter parent) : base(parent)
        {
        }

        protected EmBaseObject(EMFXmlWriter parent, string name) : base(parent)
        {
        }

        /// <summary>
        /// The default does nothing; subclasses may override it.
        /// </summary>
        public virtual void Select()
        {
        }
    }
}
