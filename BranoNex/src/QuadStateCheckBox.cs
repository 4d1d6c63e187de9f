/*
 * Shows a check box that cycles through four states, each drawn from its own 16-pixel glyph, with
 * the state kept in ImageIndex and mirrored into the base Checked (true for Checked and
 * MixedChecked). QChecked sets a state directly and OnMouseClick steps the cycle; both raise this
 * class's own CheckedChanged with null arguments. It paints as a flat borderless button, or with
 * EmbeddedControl set draws only the centred glyph and reacts only to clicks near the centre.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    public class QuadStateCheckBox : CheckBox
    {
        bool embeddedControl = false;

        public bool EmbeddedControl { get => embeddedControl; set => embeddedControl = value; }
        /// <summary>
        /// Values are ImageList indices, so the constructor must add the bitmaps in this order;
        /// MixedUnChecked is a hand-drawn red square and MixedChecked the renderer's mixed glyph.
        /// </summary>
        public enum CheckedState
        {
            UnChecked = 0,
            Checked = 1,
            MixedUnChecked = 2,
            MixedChecked = 3,
        }

        public QuadStateCheckBox()
        {
            this.ImageList = new ImageList();
            for (int i = 0; i < 4; i++)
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
                    case 2:
                        g.DrawRectangle(Pens.Red, 0, 1, 13, 13);
                        g.FillRectangle(Brushes.Red, 3, 4, 8, 8);
                        break;
                    case 3:
                        CheckBoxRenderer.DrawCheckBox(g, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.MixedHot);
                        break;
                }
                ImageList.Images.Add(bitmap);
            }
            // Checked follows the state alone, so the base click (the space bar, or a click
            // outside the embedded box) does not toggle it.
            AutoCheck = false;
        }

        public QuadStateCheckBox.CheckedState QChecked
        {
            // Before creation ImageIndex is -1, which casts to no named value.
            get { 
                return (CheckedState)(this.ImageIndex); 
            }
            set { 
                // An unchanged value returns with no event. Otherwise the index is stored, the
                // base Checked becomes true only for Checked and MixedChecked, and CheckedChanged
                // is raised; the base Checked assignment can separately raise the base event of
                // that name.
                if (this.ImageIndex == (int)value) return;
                this.ImageIndex = (int)value;
                switch (this.ImageIndex)
                {
                    case (int)(CheckedState.Checked):
                        Checked = true; 
                        break;
                    case (int)(CheckedState.MixedChecked):  
                        Checked = true;
                        break;
                    case (int)CheckedState.UnChecked:
                        Checked = false;
                        break;
                    case (int)CheckedState.MixedUnChecked:
                        Checked = false;
                        break;
                    default:
                        Checked = false;
                        break;
                }
                OnCheckedChanged(null);

            }
        }
        /// <summary>
        /// Hides the base event; OnCheckedChanged below is a new method, not an override, so base
        /// code raising CheckedChanged does not reach these handlers.
        /// </summary>
        public event EventHandler CheckedChanged;

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }
        protected override void OnCreateControl()
        {
            // Starts as UnChecked unless a state was set before the handle was created.
            if (this.ImageIndex < 0)
            {
                Checked = false;
                this.ImageIndex = (int)CheckedState.UnChecked;
            }
            this.TextImageRelation = TextImageRelation.ImageBeforeText;
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.CheckedBackColor = SystemColors.Control;
            FlatAppearance.MouseDownBackColor = SystemColors.Control;
            FlatAppearance.MouseOverBackColor = SystemColors.Control;
            FlatAppearance.BorderSize = 0;
        }
        public event MouseEventHandler MouseClick;
        /// <summary>
        /// Each accepted click moves one step: UnChecked, MixedUnChecked, Checked, MixedChecked,
        /// then back to UnChecked, with the base Checked set to match; any other index, such as -1,
        /// goes to UnChecked. The index is written directly, not through QChecked.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A zero-sized control returns before anything else, so no MouseClick, focus or
            // CheckedChanged follows.
            if (this.Width == 0 || this.Height == 0)
                return;
            int xcenter = this.Width / 2;
            int xwork = xcenter > 10 ? xcenter - 10 : 0;
                int xclick = xcenter > 10 ? xcenter + 10 : this.Width;
            int ycenter = this.Height / 2;
            int ywork = ycenter > 10 ? ycenter - 10 : 0;
            int yclick = ycenter > 10 ? ycenter + 10 : this.Height;
            // Embedded, the click must fall strictly inside a 20-pixel box around the centre, e.g.
            // 10 < X < 30 for a width of 40; otherwise any click counts.
            if (!EmbeddedControl || (e.X > xwork && e.X < xclick && e.Y > ywork && e.Y < yclick))
            {
                switch (this.ImageIndex)
                {
                    case (int)(CheckedState.Checked):
                        Checked = true;
                        this.ImageIndex = (int)(CheckedState.MixedChecked);
                        break;
                    case (int)(CheckedState.MixedChecked):
                        Checked = false;
                        this.ImageIndex = (int)(CheckedState.UnChecked);
                        break;
                    case (int)CheckedState.UnChecked:
                        Checked = false;
                        this.ImageIndex = (int)(CheckedState.MixedUnChecked);
                        break;
                    case (int)CheckedState.MixedUnChecked:
                        Checked = true;
                        this.ImageIndex = (int)(CheckedState.Checked);
                        break;
                    default:
                        Checked = false;
                        this.ImageIndex = (int)(CheckedState.UnChecked);
                        break;

                }

            }
            // These run for every click past the size check, so CheckedChanged fires even when a
            // click outside the embedded box left the state unchanged. This MouseClick hides the
            // base event, which the override never raises.
            MouseClick?.Invoke(this, e);
            Focus();
            OnCheckedChanged(null);
        }

        /// <summary>
        /// Embedded, the 16-pixel glyph is drawn at half the size minus 8 on each axis, or at 0
        /// where that half is 8 or less; otherwise the base button paints.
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
    }
}
