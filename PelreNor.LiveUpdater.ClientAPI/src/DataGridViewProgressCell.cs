/*
 * Renders progress as a bitmap that a DataGridView image cell displays. Callers pass a value and
 * optional text through a SetNewValues overload, which clamps the value to 0–100, stores the
 * settings and calls RebuildProgressBar. That method either shows the shared 1x1 empty image or
 * draws a new cell-sized bitmap with a filled bar, the formatted text and a two-tone border.
 * Before the new image is assigned, CheckForDisposeCurrent disposes the cell's previous image and
 * records it in a static list that WasDisposed consults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    ///  This is used to generate a progress bar inside a normal DataGridViewColumn.
    /// </summary>
    class DataGridViewProgressCell : DataGridViewImageCell
    {
        /// <summary>
        /// Shared by every cell, so WasDisposed can answer for images released by any cell, not
        /// just this one.
        /// </summary>
        private static List<Image> _lstDisposedImages = new List<Image>();
        /// <summary>
        /// One 1x1 ARGB bitmap shared by all cells as the blank state; CheckForDisposeCurrent skips
        /// it, so it stays usable everywhere.
        /// </summary>
        internal static Image emptyImage;
        private Image _imgCurrentCachedImage;
        private int _iValue;
        private string _sText = string.Empty;
        private bool _bShowPercentage;

        public DataGridViewProgressCell()
        {
            this._imgCurrentCachedImage = emptyImage;
        }

        static DataGridViewProgressCell()
        {
            // The static constructor runs before the first instance is created, so emptyImage is
            // already set when the instance constructor copies it.
            emptyImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        internal static bool WasDisposed(Image objImage)
        {
            return _lstDisposedImages.Contains(objImage);
        }

        /// <summary>
        /// This makes sure we have the right formatted string in the progress bars
        /// </summary>
        private string GetTextFormatted(int iProgressVal)
        {
            if (_bShowPercentage)
            {
                // With text "Copying" and value 40 this gives "Copying - 40%"; a null text gives "
                // - 40%" because concatenation treats null as empty.
                return _sText + " - " + iProgressVal + "%";
            }
            else if (_sText != null)
            {
                return _sText;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// This does the rebuild of the whole progress cell
        /// </summary>
        private void RebuildProgressBar()
        {
            // With no text and no progress there is nothing to draw, so the cell falls back to the
            // blank image instead of allocating a bitmap.
            if (string.IsNullOrEmpty(this._sText) && this._iValue <= 0)
            {
                this.CheckForDisposeCurrent();

                this.Value = emptyImage;
                _imgCurrentCachedImage = emptyImage;
                return;
            }

            #region Reconstruct the new bitmap

            Bitmap objBmp = new Bitmap(this.Size.Width, this.Size.Height);
            Graphics g = Graphics.FromImage(objBmp);

            int iValue = this.ProgressValue;
            // For a value of 50 on a 200-pixel-wide cell, fPerc is 0.5 and the bar is 0.5 * 200 -
            // 4 = 96 pixels wide, starting 2 pixels in from the edge.
            float fPerc = (float)iValue / 100.0f;
            Brush bForeColor = new SolidBrush(base.DataGridView.DefaultCellStyle.ForeColor);
            // At zero progress no bar rectangle is filled; only the text is drawn at the same 4,4
            // offset.
            if (fPerc > 0.0)
            {
                g.FillRectangle(new SolidBrush(Color.FromArgb(163, 189, 242)), 2, 2,
                                Convert.ToInt32((fPerc * ((float)objBmp.Width)) - 4.0f),
                                objBmp.Height - 4);
                g.DrawString(GetTextFormatted(iValue),
                             base.DataGridView.DefaultCellStyle.Font,
                             bForeColor, (float)4.0, (float)4.0);
            }
            else
                g.DrawString(GetTextFormatted(iValue),
                                          base.DataGridView.DefaultCellStyle.Font,
                                          bForeColor, (float)4.0, (float)4.0);

            Draw3DBorder(g, objBmp.Width, objBmp.Height);
            #endregion

            // The old image is released only after the new bitmap is fully drawn, so Value goes
            // from old image to null to new image.
            this.CheckForDisposeCurrent();

            this.Value = objBmp;
            _imgCurrentCachedImage = objBmp;
        }

        private void CheckForDisposeCurrent()
        {
            if (this.Value != null && this.Value != emptyImage)
            {
                Image objImageToDispose = (Image)this.Value;
                this.Value = null;

                _imgCurrentCachedImage = null;

                // Replaced images are disposed here and recorded, so WasDisposed can later
                // report them; the list is static and only grows.
                objImageToDispose.Dispose();
                _lstDisposedImages.Add(objImageToDispose);
            }
        }

        private void Draw3DBorder(Graphics g, int iWidthCell, int iHeightCell)
        {
            // The lines end one pen width inside the 2-pixel inset, with dark gray on the top and
            // left and white on the bottom and right.
            int iPenWidth = (int)Pens.White.Width;
            int iBordX = 2;
            int iBordY = 2;
            int iBordWidth = iWidthCell - 4;
            int iBordHeight = iHeightCell - 4;

            g.DrawLine(Pens.DarkGray, new Point(iBordX, iBordY),
                new Point(iBordX + iBordWidth - iPenWidth, iBordY));
            g.DrawLine(Pens.DarkGray, new Point(iBordX, iBordY),
                new Point(iBordX, iBordY + iBordHeight - iPenWidth));

            g.DrawLine(Pens.White, new Point(iBordX, iBordY + iBordHeight - iPenWidth),
                new Point(iBordX + iBordWidth - iPenWidth, iBordY + iBordHeight - iPenWidth));
            g.DrawLine(Pens.White, new Point(iBordX + iBordWidth - iPenWidth, iBordY + iBordHeight - iPenWidth),
                new Point(iBordX + iBordWidth - iPenWidth, iBordY));
        }

        public void SetNewValues(int iProgressValue)
        {
            int iOldValue = this.ProgressValue;
            // This overload leaves the text unchanged but always turns percentage display on.
            if (iOldValue == iProgressValue)
                return;

            // Clamping keeps the stored value within 0..100: 150 becomes 100 and -5 becomes 0.
            this._iValue = Math.Min(iProgressValue, 100);
            this._iValue = Math.Max(this._iValue, 0);
            this._bShowPercentage = true;
            RebuildProgressBar();
        }

        public void SetNewValues(int iProgressValue, string sProgressText)
        {
            // The redraw is skipped only when both the stored value and the text already match.
            if (this._iValue == iProgressValue && this._sText == sProgressText)
                return;
            
            this._sText = sProgressText;

            this._iValue = Math.Min(iProgressValue, 100);
            this._iValue = Math.Max(this._iValue, 0);
            this._bShowPercentage = true;
            RebuildProgressBar();
        }

        public void SetNewValues(int iProgressValue, string sProgressText, bool bShowPercentage)
        {
            if (this._iValue == iProgressValue && this._sText == sProgressText)
                return;

            this._sText = sProgressText;

            this._iValue = Math.Min(iProgressValue, 100);
            this._iValue = Math.Max(this._iValue, 0);
            // Only this overload lets the caller hide the percentage; because of the early return,
            // a call that changes just this flag is not applied.
            this._bShowPercentage = bShowPercentage;
            RebuildProgressBar();
        }   

        public int ProgressValue
        {
            get { return this._iValue; }
        }

        public string Text
        {
            get { return this._sText; }
        }

        public bool ShowPercentage
        {
            get { return this._bShowPercentage; }
        }
    }
}
