// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3D), which needs Windows and the DirectX
// runtime. Only the members that the engine calls: the device keeps what is set on it, 3-D drawing is
// not rebuilt, and only the 2-D text reaches the render window, with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1 }
    [System.Flags] public enum CreateFlags { HardwareVertexProcessing = 0x40, PureDevice = 0x10 }
    public enum PresentInterval { Default = 0 }
    public enum Format { X8R8G8B8 = 22 }
    public enum DepthFormat { D24X8 = 77 }
    public enum SwapEffect { Discard = 1 }
    [System.Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    [System.Flags] public enum VertexFormats { Transformed = 0x004, Texture1 = 0x100 }
    public enum PrimitiveType { TriangleFan = 6 }
    [System.Flags] public enum SpriteFlags { AlphaBlend = 16 }

    /// <summary>how the device presents to its window</summary>
    public class PresentParameters
    {
        public bool Windowed { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public Format BackBufferFormat { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public int BackBufferCount { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public bool EnableAutoDepthStencil { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; }
    }

    /// <summary>the transforms of a device</summary>
    public class Transforms
    {
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Matrix World { get; set; }
    }

    /// <summary>a device that keeps its state and a back buffer for its render window</summary>
    public class Device : System.IDisposable
    {
        private Control renderWindow;
        private Texture[] textures = new Texture[8];

        /// <summary>creates the device and its back buffer</summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
        {
            this.renderWindow = renderWindow;
            this.BackBuffer = new Bitmap(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, PixelFormat.Format32bppRgb);
            this.Transform = new Transforms();
        }

        public Transforms Transform { get; private set; }
        public Material Material { get; set; }
        public VertexFormats VertexFormat { get; set; }
        public bool Disposed { get; private set; }
        internal Bitmap BackBuffer { get; private set; }

        /// <summary>fills the back buffer with the colour given; the X8 format has no alpha</summary>
        public void Clear(ClearFlags flags, int color, float zdepth, int stencil)
        {
            if ((flags & ClearFlags.Target) != 0)
            {
                using (Graphics graphics = Graphics.FromImage(this.BackBuffer))
                {
                    graphics.Clear(Color.FromArgb(unchecked((int)0xFF000000) | color));
                }
            }
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        /// <summary>draws the back buffer onto the render window</summary>
        public void Present()
        {
            using (Graphics graphics = this.renderWindow.CreateGraphics())
            {
                graphics.DrawImageUnscaled(this.BackBuffer, 0, 0);
            }
        }

        public void SetTexture(int stage, Texture texture)
        {
            this.textures[stage] = texture;
        }

        /// <summary>draws nothing: 3-D drawing is not rebuilt</summary>
        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData)
        {
        }

        public void Dispose()
        {
            this.Disposed = true;
            this.BackBuffer.Dispose();
        }
    }

    /// <summary>groups 2-D drawing; draws nothing itself</summary>
    public class Sprite
    {
        public Sprite(Device device)
        {
        }

        public void Begin(SpriteFlags flags)
        {
        }

        public void End()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>draws text into the back buffer of its device</summary>
    public class Font
    {
        private Device device;
        private System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.device = device;
            this.font = font;
        }

        /// <summary>releases nothing: the System.Drawing font stays its caller's</summary>
        public void Dispose()
        {
        }

        public void DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            using (Graphics graphics = Graphics.FromImage(this.device.BackBuffer))
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.DrawString(text, this.font, brush, x, y);
            }
        }
    }

    /// <summary>a texture; its pixels are not kept</summary>
    public class Texture
    {
    }

    /// <summary>loads textures from files</summary>
    public static class TextureLoader
    {
        /// <summary>fails as the real loader does when the file is not there</summary>
        public static Texture FromFile(Device device, string srcFile)
        {
            if (!File.Exists(srcFile))
            {
                throw new FileNotFoundException("Texture file not found.", srcFile);
            }
            return new Texture();
        }
    }

    /// <summary>vertex layouts</summary>
    public class CustomVertex
    {
        /// <summary>a pre-transformed vertex with one texture coordinate</summary>
        public struct TransformedTextured
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Texture1;
            public float X, Y, Z, Rhw, Tu, Tv;

            public TransformedTextured(float x, float y, float z, float rhw, float u, float v)
            {
                this.X = x;
                this.Y = y;
                this.Z = z;
                this.Rhw = rhw;
                this.Tu = u;
                this.Tv = v;
            }
        }
    }
}
