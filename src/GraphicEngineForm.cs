/*
 * A Windows form that owns a Direct3D device and draws one frame each time Render is called.
 * Render polls the keyboard, clears the buffers, opens a scene, runs a caller-supplied drawing
 * delegate, then ends and presents the scene. The constructor builds the device for the form's
 * client size, sets a fixed camera and projection, and creates the sprite and font used for text;
 * Dispose releases those three. A static NUnit test drives its own frame loop: it pumps window
 * messages, draws a full-screen texture, a model and a line of text, and adjusts the scale passed
 * to the model from the keyboard's Up and Down state. It stops once OnClosed has set the closed
 * flag.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using System.Drawing;
using NUnit.Framework;

namespace MyOwnGraphicEngine
{
    /// <summary>our own graphic form</summary>
    public class GraphicEngineForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Device directXDevice = null;
        private KeyboardInput keyboard;
        /// <summary>
        /// Set only by OnClosed and read through ApplicationClosed; the test loop keeps running
        /// until it becomes true.
        /// </summary>
        private bool appClosed = false;
        private Sprite textSprite;
        private Microsoft.DirectX.Direct3D.Font d3dFont;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                // The sprite and font were created on the device, so they are released before the
                // device itself.
                this.d3dFont.Dispose();
                this.textSprite.Dispose();
                this.directXDevice.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        { 
            this.SuspendLayout();
            // 
            // GraphicEngineForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "GraphicEngineForm";
            this.Text = "My own graphic engine";
            this.ResumeLayout(false);
        }
        /// <summary>workaround for event fireing when window is closed</summary>
        public bool ApplicationClosed
        {
            // A loop that pumps messages with Application.DoEvents reads this after each pass to
            // learn that the window has closed.
            get { return appClosed; }
        }

        /// <summary>we create our own graphic form for our simulator</summary>
        public GraphicEngineForm()
        {
            this.InitializeComponent();            
            this.keyboard = new KeyboardInput(this);

            // Back buffers take the client size at construction time, which is 292 by 266 from
            // InitializeComponent; nothing here recreates them if the form is later resized.
            PresentParameters parameters = new PresentParameters();
            parameters.Windowed = true;                                                 
            parameters.PresentationInterval = PresentInterval.Default;                  
            parameters.BackBufferFormat = Format.X8R8G8B8;                              
            parameters.BackBufferWidth = this.ClientSize.Width;
            parameters.BackBufferHeight = this.ClientSize.Height;
            parameters.BackBufferCount = 2;
            parameters.SwapEffect = SwapEffect.Discard;                                 
            parameters.EnableAutoDepthStencil = true;                                   
            // 24 bits of depth with the other 8 bits unused, and no stencil bits.
            parameters.AutoDepthStencilFormat = DepthFormat.D24X8;                      
            this.directXDevice = new Device(0,                                          
                                            DeviceType.Hardware,                        
                                            this,                                       
                                            CreateFlags.HardwareVertexProcessing | CreateFlags.PureDevice,
                                            parameters);                                

            // The camera sits at (-50, -15, 0) and looks at the origin with +Y up in a left-handed
            // system. That puts it about 52.2 units away, inside the 100-unit far plane.
            this.directXDevice.Transform.View = Matrix.LookAtLH(
                                                new Vector3(-50.0f, -15.0f, 0.0f),      
                                                new Vector3(0.0f, 0.0f, 0.0f),          
                                                new Vector3(0.0f, 1.0f, 0.0f));         
            // Gives a 90-degree vertical field of view. Casting the width to float first avoids
            // integer division: 292 / 266 gives about 1.10 instead of 1. Anything nearer than 1 or
            // farther than 100 units is clipped.
            this.directXDevice.Transform.Projection = Matrix.PerspectiveFovLH(
                                                (float)System.Math.PI / 2,              
                                                (float)this.ClientSize.Width / this.ClientSize.Height, 
                                                1.0f,                                   
                                                100.0f);                                

            this.textSprite = new Sprite(this.directXDevice);                           
            // Builds the Direct3D font from a 10-point Arial description; the System.Drawing.Font
            // object is not kept.
            this.d3dFont = new Microsoft.DirectX.Direct3D.Font(this.directXDevice, new System.Drawing.Font(
                                    "Arial", 10.0f ));
        }
    
        /// <summary>workaround for problem with mouse and keyboard input, so we know when we got closed</summary>        
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // Set after base.OnClosed, so Closed event handlers run before polling loops see the
            // flag.
            this.appClosed = true;
        }

        /// <summary>Provides a simple way to render text on the screen.</summary>        
        protected void RenderTextOnScreen(string message)
        {
            // Must be called between BeginScene and EndScene, as Render's delegate does. The text
            // is drawn in white at the client area's top-left corner, with alpha blending for
            // smooth glyph edges.
            this.textSprite.Begin(SpriteFlags.AlphaBlend);                              
            this.d3dFont.DrawText(
                        this.textSprite,                                                
                        message,                                                        
                        0,                                                              
                        0,                                                              
                        Color.White);                                                   
            this.textSprite.End();
        }

        /// <summary>Renders a texture on the screen (2D).</summary>
        protected void RenderTextureOnScreen(Microsoft.DirectX.Direct3D.Texture texture)
        {
            // Four pre-transformed vertices in screen pixels, running clockwise from the top-left
            // corner of the client area. Texture coordinates go from (0,0) to (1,1), so the whole
            // texture stretches over the window. Each vertex uses depth 1.0 and rhw 1.0.
            CustomVertex.TransformedTextured[] verts = new CustomVertex.TransformedTextured[4]; 
            verts[0] = new CustomVertex.TransformedTextured(0.0f,                               
                                                            0.0f,                               
                                                            1.0f,       
                                                            1.0f,       
                                                            0.0f, 0.0f);
            verts[1] = new CustomVertex.TransformedTextured(this.ClientSize.Width,       
                                                            0.0f,       
                                                            1.0f,       
                                                            1.0f,       
                                                            1.0f, 0.0f);
            verts[2] = new CustomVertex.TransformedTextured(this.ClientSize.Width,       
                                                            this.ClientSize.Height,      
                                                            1.0f,       
                                                            1.0f,       
                                                            1.0f, 1.0f);
            verts[3] = new CustomVertex.TransformedTextured(0.0f,                               
                                                            this.ClientSize.Height,      
                                                            1.0f,       
                                                            1.0f,       
                                                            0.0f, 1.0f);
            this.directXDevice.SetTexture(0, texture);                                          
            this.directXDevice.VertexFormat = CustomVertex.TransformedTextured.Format;          
            // A fan of 4 vertices gives 2 triangles, (0,1,2) and (0,2,3), which together cover the
            // rectangle.
            this.directXDevice.DrawUserPrimitives(PrimitiveType.TriangleFan, 2, verts);         
        }

        /// <summary>this delegate will be used to render our simulation</summary>
        public delegate void RenderDelegate();

        /// <summary>this method renders our simulation and update user inputs</summary>
        protected void Render(RenderDelegate renderDelegate)
        {
            // Input is polled every frame, even when the device is missing or disposed and nothing
            // is drawn.
            this.keyboard.Update();                                                     
            // Skips drawing once the device is gone, for example after the form has been closed
            // and disposed.
            if ((this.directXDevice != null) && !this.directXDevice.Disposed)                                  
            {                                                                           
                try
                {                            
                    // Clears the colour target to 0 (black), the depth buffer to 1.0 and the
                    // stencil to 0.
                    this.directXDevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer,
                                        0,                                              
                                        1.0f,                                           
                                        0);
                    this.directXDevice.BeginScene();                                    
                    renderDelegate();
                }
                catch (System.Exception ex)
                {
                  // An exception from clearing, BeginScene or the delegate is shown in a message
                  // box rather than thrown on, so the caller's loop goes on to the next frame.
                  MessageBox.Show("Fatal exception occured: "+ex.ToString());
                }
                finally
                {
                    // Placed in finally so the scene is always ended and presented, even after an
                    // exception.
                    this.directXDevice.EndScene();                                      
                    this.directXDevice.Present();                                       
                }                                                                       
            }
        }

        /// <summary>
        /// NUnit test of our graphic engine on a simple test case.
        /// </summary>
        [Test] public static void TestOurOwnGraphicEngine()
        {
            GraphicEngineForm graphicForm = new GraphicEngineForm();
            graphicForm.Show();
            Assert.IsNotNull(graphicForm.directXDevice);

            // Relative file names, resolved against the current working directory.
            Microsoft.DirectX.Direct3D.Texture testTexture = TextureLoader.FromFile(
                                            graphicForm.directXDevice,
                                            "SpaceSkyCubeMap.dds");
            Model testModel = new Model(
                                        graphicForm.directXDevice,
                                        "Rocket.x");
            // Changed by 0.005 on each loop pass while a key is held, so the speed depends on the
            // frame rate. Nothing clamps it: 40 passes with Down held take it from 0.2 to 0.0.
            float scaling = 0.2f;

            while (!graphicForm.ApplicationClosed)                                      
            {
                // Processes queued window messages, including the close request, before the next
                // frame is drawn.
                Application.DoEvents();                                                 
                graphicForm.Render(                                                 
                    delegate()                                                          
                    {
                        // Draw order matters here: the texture goes first as the background, then
                        // the model, then the text on top.
                        graphicForm.RenderTextureOnScreen(testTexture);
                        testModel.Render(graphicForm.directXDevice, scaling);
                        graphicForm.RenderTextOnScreen("Hi, this is our graphic engine");
                    });
                if (graphicForm.keyboard.Up)
                {
                    scaling += 0.005f;
                }
                if (graphicForm.keyboard.Down)
                {
                    scaling -= 0.005f;
                }
                if (graphicForm.keyboard.Escape)
                {
                    // Close raises OnClosed, which sets the flag, so the while condition ends the
                    // loop on its next check.
                    graphicForm.Close();
                }

            }
        }
    }
}
