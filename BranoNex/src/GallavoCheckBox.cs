/*
 * Shows a two-state check box as a flat, borderless button whose indicator is one of two
 * prerendered glyphs, and keeps the state in ImageIndex (0 unchecked, 1 checked) instead of the
 * base Checked. Checked and CheckState read that index, and the checkedState setter changes it and
 * raises this class's own CheckedChanged. Mouse clicks are handed to the click field, whose events
 * come back here to toggle the state or raise DoubleClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    public class GallavoCheckBox : CheckBox
    {
        bool embeddedControl = false;

        /// <summary>
        /// When true, OnPaint draws just the glyph centred in the control and only clicks near the
        /// centre toggle; when false the base button paints and any click toggles.
        /// </summary>
        public bool EmbeddedControl { get => embeddedControl; set => embeddedControl = value; }
        public enum CheckedStateMode
        {
            UnChecked = 0,
            Checked = 1,
        }
        Click click = new Click();

        public GallavoCheckBox()
        {
            this.ImageList = new ImageList();
            for (int i = 0; i < 2; i++)
            {
                Bitmap bitmap = new Bitmap(16, 16);
                using Graphics g = Graphics.FromImage(bitmap);
                switch (i)
                {
                    case 0:
                        CheckBoxRenderer.DrawCheckBox(g, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                        break;
                    case 1:
                        CheckBoxRenderer.DrawCheckBox(g, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                        break;
                }
                ImageList.Images.Add(bitmap);
            }
            // The base stays two-state; the ThreeState declared below hides it and nothing here
            // reads it.
            base.ThreeState = false;
            base.KeyPress += GallavoKeyPress;
            click.DoubleClick += ClickDoubleClick;
            click.MouseClick += ClickMouseClick;

            this.SetStyle(ControlStyles.StandardClick, false);
            this.SetStyle(ControlStyles.StandardDoubleClick, false);
        }
        /// <summary>
        /// ImageIndex is -1 until OnCreateControl or a setter assigns it, so the getter can return
        /// a value outside the enum. The setter ignores an unchanged value and passes null event
        /// arguments to CheckedChanged handlers.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public CheckedStateMode checkedState
        {
            get
            {
                return (CheckedStateMode)(this.ImageIndex);
            }
            set
            {
                if (this.ImageIndex == (int)value)
                    return;
                this.ImageIndex = (int)value;
                OnCheckedChanged(null);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool ThreeState { get; set; }

        /// <summary>
        /// Hides the base Checked and goes through checkedState, so assigning it never changes the
        /// base Checked itself.
        /// </summary>
        new public bool Checked
        {
            get
            {
                return (checkedState == CheckedStateMode.Checked);
            }
            set
            {
                if (value)
                    checkedState = CheckedStateMode.Checked;
                else
                    checkedState = CheckedStateMode.UnChecked;
            }
        }
        /// <summary>
        /// Hides the base event; OnCheckedChanged below is a new method, not an override, so the
        /// base class never calls it.
        /// </summary>
        public event EventHandler CheckedChanged;
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }
        public CheckState CheckState
        {
            get
            {
                if (checkedState == CheckedStateMode.Checked)
                    return CheckState.Checked;
                else if (checkedState == CheckedStateMode.UnChecked)
                    return CheckState.Unchecked;
                else return CheckState.Indeterminate;
            }
        }
        protected override void OnDoubleClick(EventArgs e)
        {
        }

        /// <summary>
        /// Embedded, the 16-pixel glyph is centred: a 40x30 control gives (20-8, 15-8) = (12, 7),
        /// and an axis whose half is 8 or less starts at 0.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
            if (EmbeddedControl)
            {
                int xcenter = this.Width / 2;
                int xwork = xcenter > 8 ? xcenter - 8 : 0;
                int ycenter = this.Height / 2;
                int ywork = ycenter > 8 ? ycenter - 8 : 0;
                e.Graphics.DrawImage(this.ImageList.Images[this.ImageIndex], new Point(xwork, ywork));
            }
            else
            {
                base.OnPaint(e);
            }
        }
        protected override void OnCreateControl()
        {
            // Starts as UnChecked, through the checkedState setter, unless a state was set before
            // the handle was created.
            if (this.ImageIndex < 0)
            {
                Checked = false;
                this.ImageIndex = (int)CheckedStateMode.UnChecked;
            }
            // Flat, borderless, and with one colour for checked, pressed and hover, the button
            // gets no state look of its own, leaving the glyph before the text as the indicator.
            this.TextImageRelation = TextImageRelation.ImageBeforeText;
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.CheckedBackColor = SystemColors.Control;
            FlatAppearance.MouseDownBackColor = SystemColors.Control;
            FlatAppearance.MouseOverBackColor = SystemColors.Control;
            FlatAppearance.BorderSize = 0;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                // Space toggles through Checked, so the glyph and CheckedChanged follow.
                Checked = !Checked;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }
        protected void GallavoKeyPress(object sender, KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// The base is not called, so the base MouseClick event is not raised; the press goes to
        /// the click field instead.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            click.MousePress(this, e);
        }

        /// <summary>
        /// Embedded, a click toggles only strictly inside a 20-pixel box around the centre, a
        /// little larger than the glyph: for 40x30 that is 10 &lt; X &lt; 30 and 5 &lt; Y &lt; 25,
        /// and an axis whose half is 10 or less counts whole. Focus is taken whether or not it
        /// toggles.
        /// </summary>
        private void ClickMouseClick(object sender, MouseEventArgs e)
        {
            int xcenter = this.Width / 2;
            int xwork = xcenter > 10 ? xcenter - 10 : 0;
            int xclick = xcenter > 10 ? xcenter + 10 : this.Width;
            int ycenter = this.Height / 2;
            int ywork = ycenter > 10 ? ycenter - 10 : 0;
            int yclick = ycenter > 10 ? ycenter + 10 : this.Height;
            if (!EmbeddedControl || (e.X > xwork && e.X < xclick && e.Y > ywork && e.Y < yclick))
            {
                this.Checked = !(this.Checked);
            }
            Focus();
        }
        private void ClickDoubleClick(Object sender, MouseEventArgs e)
        {
            // Forwards the sender and arguments exactly as the click field supplied them.
            OnDoubleClick(sender, e);
        }
        public event MouseEventHandler DoubleClick;
        protected virtual void OnDoubleClick(Object sender, MouseEventArgs e)
        {
            DoubleClick?.Invoke(sender, e);
        }
    }
}
