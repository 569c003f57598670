/*
 * Tests drive the engine through its window and the WinForms event methods. The first test runs
 * the engine's own message loop, with a timer on the same thread that finds the engine form, holds
 * Up for a few ticks, reads the world scaling from its device and then closes the form so the loop
 * returns. The other tests use a plain form: they raise key and deactivate events by reflection,
 * then check that KeyboardInput changes only on Update and that Model sets the scaling and
 * material on the device.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using NUnit.Framework;

namespace MyOwnGraphicEngine.Tests
{
    /// <summary>tests of our graphic engine, its keyboard input and its model</summary>
    public class EngineTests
    {
        /// <summary>raises a key event on the form as the window does when a key goes down or up</summary>
        private static void RaiseKey(Form form, string handler, Keys key)
        {
            // OnKeyDown and OnKeyUp are protected on Control, so reflection raises the KeyDown and
            // KeyUp handlers without a real keystroke.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { new KeyEventArgs(key) });
        }

        private static Device DeviceOf(GraphicEngineForm form)
        {
            // directXDevice is a private field of the form; it holds the transform the engine last
            // set.
            return (Device)typeof(GraphicEngineForm).GetField("directXDevice", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Test, Timeout(60000)]
        public void UpGrowsTheModelAndTheCloseButtonEndsTheEngine()
        {
            float worldScaling = 0;
            int ticks = 0;
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                GraphicEngineForm form = Application.OpenForms.OfType<GraphicEngineForm>().FirstOrDefault();
                // Ticks can come before the engine form is open; those return without counting.
                if (form == null)
                {
                    return;
                }
                ticks++;
                if (ticks == 1)
                {
                    RaiseKey(form, "OnKeyDown", Keys.Up);
                }
                else if (ticks == 5)
                {
                    // Up stays held from tick 1 to tick 5, about four 50 ms intervals, and the
                    // scaling is read before Close.
                    RaiseKey(form, "OnKeyUp", Keys.Up);
                    worldScaling = DeviceOf(form).Transform.World.M11;
                    timer.Stop();
                    form.Close();
                }
            };
            timer.Start();
            // Blocks until the form closes; the timer ticks inside this call.
            GraphicEngineForm.TestOurOwnGraphicEngine();
            timer.Dispose();
            Assert.That(worldScaling, Is.GreaterThan(0.2f));
        }

        [Test]
        public void KeyboardInputFollowsHeldKeysAsOfTheLastUpdate()
        {
            using (Form form = new Form())
            {
                KeyboardInput keyboard = new KeyboardInput(form);
                RaiseKey(form, "OnKeyDown", Keys.Up);
                RaiseKey(form, "OnKeyDown", Keys.Down);
                RaiseKey(form, "OnKeyDown", Keys.Escape);
                // KeyDown only fills the held set; the properties keep the last Update, still all
                // false.
                Assert.That(keyboard.Up, Is.False, "not before Update");
                keyboard.Update();
                Assert.That(new[] { keyboard.Up, keyboard.Down, keyboard.Escape }, Is.All.True);
                RaiseKey(form, "OnKeyUp", Keys.Up);
                RaiseKey(form, "OnKeyUp", Keys.Down);
                // Space is not polled, so it changes none of the three.
                RaiseKey(form, "OnKeyDown", Keys.Space);
                keyboard.Update();
                Assert.That(new[] { keyboard.Up, keyboard.Down, keyboard.Escape }, Is.EqualTo(new[] { false, false, true }));
                RaiseKey(form, "OnKeyUp", Keys.Escape);
                keyboard.Update();
                Assert.That(keyboard.Escape, Is.False);
                RaiseKey(form, "OnKeyDown", Keys.Up);
                // Deactivate clears the held keys, so Up reads false though no KeyUp came.
                typeof(Form).GetMethod("OnDeactivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { System.EventArgs.Empty });
                keyboard.Update();
                Assert.That(keyboard.Up, Is.False, "released in another window");
            }
        }

        [Test]
        public void ModelRendersItsWhiteMaterialAtTheScaling()
        {
            using (Form form = new Form())
            {
                Device device = new Device(0, DeviceType.Hardware, form, CreateFlags.HardwareVertexProcessing, new PresentParameters { BackBufferWidth = 4, BackBufferHeight = 4 });
                Model model = new Model(device, "Rocket.x");
                model.Render(device, 0.5f);
                // Scaling puts the factor on the diagonal, so M22 is 0.5.
                Assert.That(device.Transform.World.M22, Is.EqualTo(0.5f));
                // Render leaves the last material of the loop on the device.
                Assert.That(device.Material.Diffuse.ToArgb(), Is.EqualTo(System.Drawing.Color.White.ToArgb()));
            }
        }
    }
}
