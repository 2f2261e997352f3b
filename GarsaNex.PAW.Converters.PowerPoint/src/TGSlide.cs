/*
 * Tags one slide. First it opens the saved presentation file as a zip and reads that slide's XML
 * and relationships to find SVG-only QR-code pictures and EMF/WMF metafile pictures. These are
 * matched to interop shapes by name. Each visible shape is then either saved as an image by
 * ImageUtility or handed to TGShape, and DataNode.AddChildren runs after the loop. The page number
 * is computed once through PageOf and cached. TagMaster tags the slide master's visible
 * non-placeholder shapes, with this slide as their parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.IO.Compression;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Converters.PowerPoint;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// Top-level generator for a slide; TGShape instances check for this type to decide whether
    /// they are top-level.
    /// </summary>
    internal class TGSlide : Taggable, ITagGenerator
    {
        private Slide _slide;
        /// <summary>
        /// Case-insensitive search; for example "Scan the qr CODE" matches, and a null or empty
        /// description does not.
        /// </summary>
        private static bool IsQrDescr(string descr) =>
          !string.IsNullOrEmpty(descr) && descr.IndexOf("QR code", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Works from the file on disk, so it reflects the last saved state. An empty path or a
        /// missing file gives empty sets, and any exception is logged and returns whatever was
        /// collected so far.
        /// </summary>
        private static SlidePictureClassification ClassifySlidePictures(Slide slide)
        {
            var result = new SlidePictureClassification();
            try
            {
                string pptxPath = slide.Application.ActivePresentation.FullName;
                if (string.IsNullOrEmpty(pptxPath) || !File.Exists(pptxPath))
                {
                    return result;
                }
                using (var archive = new ZipArchive(File.OpenRead(pptxPath), ZipArchiveMode.Read))
                {
                    // The part is found by number from SlideIndex; for example index 3 gives
                    // "ppt/slides/slide3.xml" and its rels file.
                    string slidePart = "ppt/slides/slide" + slide.SlideIndex + ".xml";
                    string relsPart = "ppt/slides/_rels/slide" + slide.SlideIndex + ".xml.rels";
                    ZipArchiveEntry slideEntry = archive.GetEntry(slidePart);
                    if (slideEntry == null)
                    {
                        return result;
                    }
                    // Maps relationship Id to target path; if an Id repeats, the later entry wins.
                    var relTargets = new Dictionary<string, string>();
                    ZipArchiveEntry relsEntry = archive.GetEntry(relsPart);
                    if (relsEntry != null)
                    {
                        using (Stream relsStream = relsEntry.Open())
                        {
                            var relsDoc = XDocument.Load(relsStream);
                            XNamespace pr = "http://schemas.openxmlformats.org/package/2006/relationships";
                            foreach (XElement rel in relsDoc.Descendants(pr + "Relationship"))
                            {
                                string relId = (string)rel.Attribute("Id");
                                string target = (string)rel.Attribute("Target");
                                if (!string.IsNullOrEmpty(relId) && !string.IsNullOrEmpty(target))
                                {
                                    relTargets[relId] = target;
                                }
                            }
                        }
                    }
                    using (Stream slideStream = slideEntry.Open())
                    {
                        var slideDoc = XDocument.Load(slideStream);
                        XNamespace aNs = "http://schemas.openxmlformats.org/drawingml/2006/main";
                        XNamespace pptNs = "http://schemas.openxmlformats.org/presentationml/2006/main";
                        XNamespace rNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
                        // Descendants covers shapes at any depth, so pictures inside groups are
                        // classified too.
                        foreach (XElement shape in slideDoc.Descendants(pptNs + "sp").Concat(slideDoc.Descendants(pptNs + "pic")))
                        {
                            // Shapes with no name or no picture fill are skipped, since names are
                            // the only link to the interop shapes.
                            XElement nv = shape.Descendants(pptNs + "cNvPr").FirstOrDefault();
                            if (nv == null)
                            {
                                continue;
                            }
                            string shapeName = (string)nv.Attribute("name");
                            if (string.IsNullOrEmpty(shapeName))
                            {
                                continue;
                            }
                            XElement blip = shape.Descendants(aNs + "blip").FirstOrDefault();
                            if (blip == null)
                            {
                                continue;
                            }
                            string embedRid = (string)blip.Attribute(rNs + "embed");
                            string descr = (string)nv.Attribute("descr");
                            // Matched by local name only, so the extension's namespace does not
                            // matter.
                            bool hasSvgName = blip.Descendants().Any((XElement e) => e.Name.LocalName == "svgBlip");
                            // SVG-only QR code: the description mentions a QR code, an svgBlip is
                            // present, and there is no embedded raster image.
                            if (IsQrDescr(descr) && hasSvgName && string.IsNullOrEmpty(embedRid))
                            {
                                result.SvgQrCodeOnlyNames.Add(shapeName);
                            }
                            string target2;
                            if (!string.IsNullOrEmpty(embedRid) && relTargets.TryGetValue(embedRid, out target2))
                            {
                                // Example: a target of "../media/image2.EMF" gives ".emf", so the
                                // shape is recorded as a metafile picture.
                                string ext = Path.GetExtension(target2).ToLowerInvariant();
                                if (ext == ".emf" || ext == ".wmf")
                                {
                                    result.MetafilePictureNames.Add(shapeName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Holds shape names only, so every interop shape sharing a listed name is treated the same
        /// way.
        /// </summary>
        private class SlidePictureClassification
        {
            public HashSet<string> SvgQrCodeOnlyNames { get; } = new HashSet<string>();
            public HashSet<string> MetafilePictureNames { get; } = new HashSet<string>();
        }

        public override Slide ParentSlide
        {
            get { return _slide; }
        }

        public TGSlide(Taggable parent, Slide slide)
          : base(parent)
        {
            _slide = slide;
        }

        /// <summary>
        /// int.MinValue is the "not yet computed" marker.
        /// </summary>
        private int pageNo = int.MinValue;
        public override int PageNumber 
        {
            get
            {
                return CurrentPageNo;
            }
        }
        public override int CurrentPageNo
        {
            get
            {
                // Cached; int.MinValue means not computed.
                if (pageNo != int.MinValue)
                    return pageNo;
                pageNo = PageOf(_slide.SlideIndex);

                return pageNo;
            }
        }
        public override bool Tag()
        {
            try
            {
                SlidePictureClassification pptPictures = ClassifySlidePictures(_slide);

                // The interop Shapes collection is 1-based, and the indexer takes the index boxed
                // as an object.
                for (int j = 1; j <= _slide.Shapes.Count; j++)
                {
                    object j_obj = j;
                    Shape shape = _slide.Shapes[j_obj];
                    string shapeName = shape.Name;
                    var shapeType = shape.Type;

                    // SVG-only QR codes (svgBlip without blip/@embed) and metafile pictures are saved as images.
                    bool forceQrFigureSave = pptPictures.SvgQrCodeOnlyNames.Contains(shapeName);
                    bool forceMetafileAltYes = pptPictures.MetafilePictureNames.Contains(shapeName);
                    // OLE controls are never saved as images, whatever the picture checks say.
                    bool isOleShape = shapeType == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject;

                    // A group holding an SVG-only QR code is saved as an image as well; if saving
                    // fails, the group is tagged through TGShape.
                    if (!forceQrFigureSave && shapeType == Microsoft.Office.Core.MsoShapeType.msoGroup)
                    {
                        forceQrFigureSave = GroupContainsSvgQrCodeOnly(shape.GroupItems, pptPictures.SvgQrCodeOnlyNames);
                    }

                    // Only msoFalse counts as hidden; hidden shapes are neither saved nor tagged.
                    if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                    {
                        try
                        {
                            // An exception from IsNeedToSave or SaveImage is swallowed, and the
                            // shape then falls through to TGShape tagging.
                            bool isNeedToSaveImage = ImageUtility.IsNeedToSave(shape);

                            if (!isOleShape && (isNeedToSaveImage || forceQrFigureSave || forceMetafileAltYes))
                            {
                                ImageUtility.SaveImage(shape, _slide, forceQrFigureSave);
                                // A shape saved as an image is not tagged through TGShape.
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            TGShape sh = new TGShape(this, shape);
                            // A false result stops the slide right away and skips AddChildren. An
                            // exception from a shape is swallowed, and the loop moves on to the
                            // next shape.
                            if (!sh.Tag())
                            {
                                return false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Runs once after every shape is processed. An exception outside the inner try
                // blocks skips it, is logged, and Tag still returns true.
                DataNode.AddChildren();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            return true;
        }

        // Walks a group (recursively, for nested groups) looking for any shape
        // that was classified as an SVG-only QR code.
        private static bool GroupContainsSvgQrCodeOnly(GroupShapes groupItems, HashSet<string> svgOnlyNames)
        {
            // Matching is by name at each level, so only named children are found.
            foreach (Shape child in groupItems)
            {
                if (svgOnlyNames.Contains(child.Name))
                {
                    return true;
                }
                if (child.Type == Microsoft.Office.Core.MsoShapeType.msoGroup &&
                    GroupContainsSvgQrCodeOnly(child.GroupItems, svgOnlyNames))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tags the master's decorative shapes under this slide. Each shape's Tag result is
        /// ignored, and the method always returns true; an exception is logged and stops the loop.
        /// </summary>
        public bool TagMaster()
        {
            try
            {
                var master = _slide.Master;
                if (master != null)
                {
                    foreach (Shape shape in master.Shapes)
                    {
                        // Placeholders are skipped, as are shapes marked hidden.
                        if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse
                          && shape.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder)
                        {
                            TGShape sh = new TGShape(this, shape);
                            sh.Tag();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            return true;
        }
    }
}
