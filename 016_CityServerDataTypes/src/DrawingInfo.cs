/*
 * Drawing settings of a layer: a transparency value and the renderer used to draw it.
 */
namespace CityServer.DataTypes
{
    public class DrawingInfo
    {
        public double transparency { get; set; }
        public Renderer renderer { get; set; }

        /// <summary>
        /// Copies transparency and calls the renderer's own Clone when one is set; the copy's
        /// renderer stays null otherwise.
        /// </summary>
        public DrawingInfo Clone()
        {
            DrawingInfo drawingInfo = new DrawingInfo();
            drawingInfo.transparency = this.transparency;
            if (this.renderer != null)
                drawingInfo.renderer = this.renderer.Clone();
            return drawingInfo;
        }
    }
}
