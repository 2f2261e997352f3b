/*
 * Common base for pen records; a subclass sets IsNULLPen, as LogPen does for the null style.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for PenBase.
	/// </summary>
	public class PenBase : EmBaseObject
	{
		public bool IsNULLPen = false;
		public PenBase( EMFXmlWriter parent, string name) : base( parent, name)
		{
		}
		public PenBase(EMFXmlWriter parent) : base( parent )
		{
		}
	}
}
