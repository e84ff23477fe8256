// Stand-in for the CAD program's managed API: single-line text and multiline text. The stand-in
// draws no fonts: it measures text as if each character were 0.7 of the text height wide.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
        BaseLeft = 10,
        MiddleMid = 23
    }

    internal static class TextBox
    {
        public const double CONST_D_CHARACTER_WIDTH = 0.7;
        public const double CONST_D_LINE_SPACING = 5.0 / 3.0;

        /// <summary>
        /// The corners of a text box of the size, placed at the point by the attachment and turned
        /// about it.
        /// </summary>
        public static Extents3d Place(Point3d ptAt, double dWidth, double dHeight, AttachmentPoint enAttachment, double dRotation)
        {
            string sName = enAttachment.ToString();
            double dLeft = sName.EndsWith("Left") ? 0 : sName.EndsWith("Right") ? -dWidth : -dWidth / 2;
            double dBottom = sName.StartsWith("Top") ? -dHeight : sName.StartsWith("Middle") ? -dHeight / 2 : 0;
            Matrix3d objTurn = Matrix3d.Rotation(dRotation, Vector3d.ZAxis, ptAt);
            Point3d ptCorner = ptAt + new Vector3d(dLeft, dBottom, 0);
            return Extents3d.Of(
                ptCorner.TransformBy(objTurn),
                (ptCorner + new Vector3d(dWidth, 0, 0)).TransformBy(objTurn),
                (ptCorner + new Vector3d(0, dHeight, 0)).TransformBy(objTurn),
                (ptCorner + new Vector3d(dWidth, dHeight, 0)).TransformBy(objTurn));
        }

        /// <summary>
        /// The text without multiline text format codes, its lines split.
        /// </summary>
        public static string[] PlainLines(string sContents)
        {
            string sText = (sContents ?? "").Replace("\\P", "\n");
            sText = Regex.Replace(sText, @"\\[A-Za-z][^;\\{}]*;", "");
            sText = Regex.Replace(sText, @"\\[LlOoKk]", "");
            sText = sText.Replace("{", "").Replace("}", "").Replace("\\\\", "\\");
            return sText.Split('\n');
        }

        public static double Turn(Matrix3d objTransform, double dRotation)
        {
            Vector3d vecDirection = new Vector3d(Math.Cos(dRotation), Math.Sin(dRotation), 0).TransformBy(objTransform);
            return Math.Atan2(vecDirection.Y, vecDirection.X);
        }
    }

    public class DBText : Entity
    {
        public DBText()
        {
            Justify = AttachmentPoint.BaseLeft;
            TextString = "";
            Height = 2.5;
        }

        /// <summary>
        /// The point the text stands at, by its justification.
        /// </summary>
        public Point3d Position { get; set; }
        public string TextString { get; set; }
        public double Height { get; set; }
        public AttachmentPoint Justify { get; set; }
        /// <summary>
        /// Rotation and the text style can be changed here only through TransformBy or MapIds;
        /// AutoCAD's DBText lets both be set directly.
        /// </summary>
        internal double Rotation { get; private set; }
        internal ObjectId TextStyleId { get; private set; }

        public override Extents3d GeometricExtents
        {
            get { return TextBox.Place(Position, TextString.Length * Height * TextBox.CONST_D_CHARACTER_WIDTH, Height, Justify, Rotation); }
        }

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
            Rotation = TextBox.Turn(transform, Rotation);
            Height *= transform.ScaleFactor;
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            base.MapIds(funcMap);
            TextStyleId = funcMap(TextStyleId);
        }

        internal override string DescribeData()
        {
            return string.Format(CultureInfo.InvariantCulture, "at={0} height={1:0.######} text=\"{2}\"", Position, Height, TextString);
        }
    }

    public class MText : Entity
    {
        public MText()
        {
            Contents = "";
            TextHeight = 2.5;
            Attachment = AttachmentPoint.TopLeft;
        }

        public Point3d Location { get; set; }
        public string Contents { get; set; }
        public double TextHeight { get; set; }
        /// <summary>
        /// The width is kept and scaled but never wraps the text, so lines break only at \P;
        /// AutoCAD wraps multiline text at a nonzero width.
        /// </summary>
        public double Width { get; set; }
        internal double Rotation { get; private set; }
        public AttachmentPoint Attachment { get; set; }
        public ObjectId TextStyleId { get; set; }

        /// <summary>
        /// The text without its format codes.
        /// </summary>
        internal string Text
        {
            get { return string.Join("\r\n", TextBox.PlainLines(Contents)); }
        }

        /// <summary>
        /// Sets the contents from rich text: its text is kept, paragraphs as new lines.
        /// </summary>
        public void SetContentsRtf(string rtfString)
        {
            // Only the plain text survives; AutoCAD also turns the rich text's fonts and
            // formatting into format codes.
            string sText = Regex.Replace(rtfString ?? "", @"\{\\\*[^{}]*\}|\{\\fonttbl[^}]*\}+|\{\\colortbl[^}]*\}", "");
            sText = Regex.Replace(sText, @"\\par[d]?\b ?", "\n");
            sText = Regex.Replace(sText, @"\\'([0-9a-fA-F]{2})", objMatch => ((char)Convert.ToInt32(objMatch.Groups[1].Value, 16)).ToString());
            sText = Regex.Replace(sText, @"\\[a-zA-Z]+-?\d* ?", "");
            sText = sText.Replace("{", "").Replace("}", "").Replace("\r", "");
            Contents = sText.Trim('\n').Replace("\n", "\\P");
        }

        internal double ActualWidth
        {
            get
            {
                double dWidest = 0;
                foreach (string sLine in TextBox.PlainLines(Contents))
                {
                    dWidest = Math.Max(dWidest, sLine.Length * TextHeight * TextBox.CONST_D_CHARACTER_WIDTH);
                }
                return dWidest;
            }
        }

        internal double ActualHeight
        {
            get
            {
                int iLines = TextBox.PlainLines(Contents).Length;
                return TextHeight + (iLines - 1) * TextHeight * TextBox.CONST_D_LINE_SPACING;
            }
        }

        public Extents3d? Bounds
        {
            get { return GeometricExtents; }
        }

        public override Extents3d GeometricExtents
        {
            get { return TextBox.Place(Location, ActualWidth, ActualHeight, Attachment, Rotation); }
        }

        public override void TransformBy(Matrix3d transform)
        {
            Location = Location.TransformBy(transform);
            Rotation = TextBox.Turn(transform, Rotation);
            TextHeight *= transform.ScaleFactor;
            Width *= transform.ScaleFactor;
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            base.MapIds(funcMap);
            TextStyleId = funcMap(TextStyleId);
        }

        internal override string DescribeData()
        {
            return string.Format(CultureInfo.InvariantCulture, "at={0} height={1:0.######} text=\"{2}\"", Location, TextHeight, Text.Replace("\r\n", "\\P"));
        }
    }
}
