/*
 * Text rectangle inside a figure: it is built like any TGTextRectangle, but it reports the figure
 * ID given at construction and a layer three above its parent's.
 */
namespace GarsaNex.PAW.Converters.Word
{
    class TGTextFrameRectangle : TGTextRectangle
    {
        #region Properties   
        public override int Layer
        {
            get { return this.Parent.Layer + 3; }
        }

        public override string ParentFigureID
        {
            get
            {
                return _parentFigureId;
            }
        }

        private string _parentFigureId = null;
        #endregion

        #region Constructor
        public TGTextFrameRectangle(Taggable parent, PageRectInfo rect, string parentFigureID): base(parent, rect)
        {
            this._parentFigureId = parentFigureID;
        }
        #endregion      

    }
}
