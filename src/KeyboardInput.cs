using System.Collections.Generic;
using System.Windows.Forms;

namespace MyOwnGraphicEngine
{
    /// <summary>keyboard input of our form, polled once a frame</summary>
    public class KeyboardInput
    {
        private HashSet<Keys> heldKeys = new HashSet<Keys>();
        private bool up = false;
        private bool down = false;
        private bool escape = false;

        /// <summary>follows the key events of the form to know which keys are held; none once it loses focus</summary>
        public KeyboardInput(Form form)
        {
            form.KeyDown += delegate(object sender, KeyEventArgs e) { this.heldKeys.Add(e.KeyCode); };
            form.KeyUp += delegate(object sender, KeyEventArgs e) { this.heldKeys.Remove(e.KeyCode); };
            // Keys let go in another window send no KeyUp here.
            form.Deactivate += delegate { this.heldKeys.Clear(); };
        }

        /// <summary>takes the held keys as the state of this frame</summary>
        public void Update()
        {
            this.up = this.heldKeys.Contains(Keys.Up);
            this.down = this.heldKeys.Contains(Keys.Down);
            this.escape = this.heldKeys.Contains(Keys.Escape);
        }

        /// <summary>up arrow held at the last update</summary>
        public bool Up
        {
            get { return up; }
        }

        /// <summary>down arrow held at the last update</summary>
        public bool Down
        {
            get { return down; }
        }

        /// <summary>escape held at the last update</summary>
        public bool Escape
        {
            get { return escape; }
        }
    }
}
