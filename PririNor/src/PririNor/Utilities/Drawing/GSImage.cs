namespace PririNor.Utilities.Drawing
{
	using System.Drawing;
	using System.Drawing.Imaging; 

	/// <summary>
	/// Creates copies of images with a text watermark.
	/// </summary>
	public class GSImage
	{
		public static System.Drawing.Image CreateWaterMarkImage(string sOriginalImage, string sWaterMarkText)
		{
			Image objImage = Image.FromFile(sOriginalImage);
			int iXWidth = objImage.Width;
			int iYHeight = objImage.Height;

			// Create a new 24-bit bitmap object if you're 
			// going to write out as a JPEG. 
			Bitmap objBitmap = 
				new System.Drawing.Bitmap(iXWidth, iYHeight,
				PixelFormat.Format24bppRgb); 

			// Set the image resolution. 
			objBitmap.SetResolution(72.0f, 72.0f); 
                 
			// Create the actual image. 
			Graphics objGraphic = 
				Graphics.FromImage(objBitmap); 

			// Set the rendering quality for antialiasing. 
			objGraphic.SmoothingMode = 
				System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                
			// Paint the original image.
			objGraphic.DrawImage(objImage, 
				new System.Drawing.Rectangle(0, 0, iXWidth, iYHeight), 
				0, 0, iXWidth, iYHeight, 
				GraphicsUnit.Pixel); 
            

			AddWaterMarkText(objGraphic, sWaterMarkText, iXWidth, iYHeight); 

			objImage.Dispose();
			objImage = objBitmap; 

			objGraphic.Dispose(); 

			return objImage;
		}

		private static void AddWaterMarkText(Graphics objGraphic, string sText, int iWidth, int iHeight)
		{
			// Measure the string and size the string based 
			// on the width of the image. 
			int[] arrSizes  = 
				new int[] {16, 14, 12, 10, 8, 6, 4}; 

			// Instantiate a font object with which to measure the 
			// size of the Water text. 
			Font objFont = null;
			// Instantiate a stringF object with which to measure the 
			// size of the Water text. 
			SizeF objSize = new SizeF();

			for (int i = 0; i < 7; i++) 
			{ 
				objFont = new Font("arial", arrSizes[i], FontStyle.Bold); 
				// Measure the text length. 
				objSize = objGraphic.MeasureString(sText, objFont);

				if ((ushort)objSize.Width < (ushort)iWidth)
				{
					break;
				}
			} 


			// Get the image bottom. 
			int iYBottomOfImage = (int)( iHeight * 0.05);
			// Get the vertical position of the text. 
			float iYCentOfImage = iHeight - iYBottomOfImage - objSize.Height/2;
			// Get the center of the image.
			float iXCentOfImage = iWidth/2; 

			// Define the text Layout by using a new 
			// StringFormat object.
			StringFormat objStrFormat = new StringFormat();
			objStrFormat.Alignment = StringAlignment.Center; 

			// Specify the Colors for the brushes.
			// The following code outputs the text with 
			// an offset to create a shadow 
			// effect and then one last output on top. 
			SolidBrush objBrushShadow = new SolidBrush( Color.FromArgb(153,0,0,0));

			// Add the drop shadow to the image using the 
			// centered x coordinate, the y coordinate and the format. 

			// drop shadow from bottom right 
			objGraphic.DrawString(sText, objFont, objBrushShadow, 
				new PointF(iXCentOfImage + 1, iYCentOfImage + 1), 
				objStrFormat); 

			// Specify a colors for the brush drawing
			SolidBrush objBrushWritting = new SolidBrush( Color.FromArgb(153,255,255,255));
				
			// Draw the text at the center and bottom of the image. 
			objGraphic.DrawString(sText, objFont, objBrushWritting,
				new PointF(iXCentOfImage, iYCentOfImage) ,
				objStrFormat); 
		}
	}
}
