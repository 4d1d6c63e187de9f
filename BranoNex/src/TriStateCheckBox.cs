/*
 * Shows a check box with a configurable third state: UnChecked, Checked, and one of
 * MixedUnChecked, MixedChecked or Undetermined as chosen by ThirdState, each drawn from its own
 * 16-pixel glyph. The state lives in ImageIndex and is mirrored into the base Checked, true for
 * Checked and MixedChecked. checkedState rejects third states that do not match ThirdState,
 * CheckState maps to and from the standard values, and OnMouseClick cycles UnChecked, Checked,
 * third state. With EmbeddedControl set only the centred glyph is drawn and only clicks near the
 * centre count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    public class TriStateCheckBox : CheckBox
    {
        bool embeddedControl = false;

        /// <summary>
        /// Hides the base ThreeState, which the constructor sets to true; nothing here reads this
        /// property.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ThreeState { get; set; }

        public bool EmbeddedControl { get => embeddedControl; set => embeddedControl = value; }

        /// <summary>
        /// Values are ImageList indices in the constructor's order: plum square for MixedUnChecked,
        /// aqua square for MixedChecked, the renderer's mixed glyph for Undetermined.
        /// </summary>
        public enum CheckedStateMode
        {
            UnChecked = 0,
            Checked = 1,
            MixedUnChecked = 2,
            MixedChecked = 3,
            Undetermined = 4,
        }
        /// <summary>
        /// Numbered differently from CheckedStateMode (MixedUnChecked is 0 here, 2 there), so the
        /// code maps between the two by name, never by casting.
        /// </summary>
        public enum ThirdStateMode
        {
            MixedUnChecked = 0,
            MixedChecked = 1,
            Undetermined = 2,
        }

        public TriStateCheckBox()
        {
            this.ImageList = new ImageList();
            for (int i = 0; i < 5; i++)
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
                        g.DrawRectangle(Pens.Plum, 0, 1, 13, 13);
                        g.FillRectangle(Brushes.Plum, 3, 4, 8, 8);
                        break;
                    case 3:
                        g.DrawRectangle(Pens.Aqua, 0, 1, 13, 13);
                        g.FillRectangle(Brushes.Aqua, 3, 4, 8, 8);
                        break;
                    case 4:
                        CheckBoxRenderer.DrawCheckBox(g, new Point(0, 1), System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);
                        break;
                }
                ImageList.Images.Add(bitmap);
            }
            base.ThreeState = true;
            // Checked follows the state alone, so the base click (the space bar, or a click
            // outside the embedded box) does not step it.
            AutoCheck = false;
        }

        /// <summary>
        /// Defaults to Undetermined, so until it is changed checkedState accepts no mixed state and
        /// a click from Checked goes to Undetermined.
        /// </summary>
        private ThirdStateMode thirdState = ThirdStateMode.Undetermined;
        /// <summary>
        /// Mode used when the third state is clicked.   Values are MixedUnChecked, MixedChecked or Undetermined
        /// </summary>
        public ThirdStateMode ThirdState { get {  return thirdState; } set { thirdState = value; } }

        /// <summary>
        /// This version of Checked state restricts the third state according to ThirdState
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public CheckedStateMode checkedState
        {
            // Before creation ImageIndex is -1, which casts to no named value.
            get
            {
                return (CheckedStateMode)(this.ImageIndex);
            }
            // The first three checks let through UnChecked, Checked and only the third state
            // matching ThirdState, returning silently with no event otherwise. Example: with
            // ThirdState MixedChecked, setting Undetermined leaves the state as it was, while
            // MixedChecked is stored, sets the base Checked true and raises CheckedChanged with
            // null arguments.
            set
            {
                if (thirdState == ThirdStateMode.Undetermined && 
                    (value == CheckedStateMode.MixedUnChecked || value == CheckedStateMode.MixedChecked))
                    return;
                if (thirdState == ThirdStateMode.MixedUnChecked && 
                    (value == CheckedStateMode.Undetermined || value == CheckedStateMode.MixedChecked))
                    return;
                if (thirdState == ThirdStateMode.MixedChecked && 
                    (value == CheckedStateMode.MixedUnChecked || value == CheckedStateMode.Undetermined))
                    return;
                if (this.ImageIndex == (int)value) 
                    return;
                this.ImageIndex = (int)value;
                switch (this.ImageIndex)
                {
                    case (int)(CheckedStateMode.Checked):   Checked = true;     break;
                    case (int)(CheckedStateMode.MixedChecked):  Checked = true; break;
                    case (int)CheckedStateMode.UnChecked:  Checked = false;  break;
                    case (int)CheckedStateMode.MixedUnChecked:  Checked = false;  break;
                    case (int)CheckedStateMode.Undetermined:    Checked = false; break;
                    default:    Checked = false;    break;
                }
                OnCheckedChanged(null);
            }
        }

        /// <summary>
        /// Embedded, the 16-pixel glyph is drawn at half the size minus 8 per axis, e.g. (12, 7)
        /// for 40x30, or at 0 on an axis whose half is 8 or less.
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

        /// <summary>
        /// Hides the base event; OnCheckedChanged below is a new method, not an override, so the
        /// base class never raises these handlers.
        /// </summary>
        public event EventHandler CheckedChanged;
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }
        public CheckState CheckState
        {
            // Any index other than 0 or 1 reads as Indeterminate, whichever third state it is.
            get 
            {
                if (checkedState == CheckedStateMode.Checked)
                    return CheckState.Checked; 
                else if(checkedState == CheckedStateMode.UnChecked)
                    return CheckState.Unchecked;
                else return CheckState.Indeterminate;
            }
            // Indeterminate picks the index from ThirdState. The setter writes ImageIndex
            // directly, so unlike checkedState it neither updates the base Checked nor raises
            // CheckedChanged.
            set
            {
                if (value == CheckState.Checked)
                    this.ImageIndex = (int)(CheckedStateMode.Checked);
                else if (value == CheckState.Unchecked)
                    this.ImageIndex = (int)(CheckedStateMode.UnChecked);
                else if (thirdState == ThirdStateMode.Undetermined) 
                    this.ImageIndex = (int)(CheckedStateMode.Undetermined);
                else if (thirdState == ThirdStateMode.MixedUnChecked)
                    this.ImageIndex = (int)(CheckedStateMode.MixedUnChecked);
                else if (thirdState == ThirdStateMode.MixedChecked)
                    this.ImageIndex = (int)(CheckedStateMode.MixedChecked);
            }

        }
        protected override void OnCreateControl()
        {
            // Starts as UnChecked unless a state was set before the handle was created.
            if (this.ImageIndex < 0)
            {
                Checked = false;
                this.ImageIndex = (int)CheckedStateMode.UnChecked;
            }
            // Flat, borderless, and with one background colour for checked, pressed and hover, the
            // button gets no state look of its own and the glyph carries the state.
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
        /// A click accepted by the hit test moves UnChecked to Checked, Checked to the third state
        /// set by ThirdState, and any third state, or an unknown index such as -1, back to
        /// UnChecked. Each step writes the state through CheckState and again through ImageIndex,
        /// and sets the base Checked to match.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A zero-sized control returns before anything else, with no MouseClick, focus or
            // CheckedChanged.
            if (this.Width == 0 || this.Height == 0)
                return;

            int xcenter = this.Width / 2;
            int xwork = xcenter > 10 ? xcenter - 10 : 0;
            int xclick = xcenter > 10 ? xcenter + 10 : this.Width;
            int ycenter = this.Height / 2;
            int ywork = ycenter > 10 ? ycenter - 10 : 0;
            int yclick = ycenter > 10 ? ycenter + 10 : this.Height;
            // Embedded, the click must be strictly inside a 20-pixel box around the centre, such
            // as 10 < X < 30 and 5 < Y < 25 for 40x30, and an axis whose half is 10 or less counts
            // whole. Not embedded, any click counts.
            if (!EmbeddedControl || (e.X > xwork && e.X < xclick && e.Y > ywork && e.Y < yclick))
            {
                switch (this.ImageIndex)
                {
                    case (int)(CheckedStateMode.UnChecked):
                        Checked = true;
                        CheckState = CheckState.Checked;
                        this.ImageIndex = (int)(CheckedStateMode.Checked);
                        break;
                    case (int)(CheckedStateMode.Checked):
                        // CheckState already picks the index from thirdState; the branches below
                        // repeat that choice so that the base Checked is true only for
                        // MixedChecked.
                        CheckState = CheckState.Indeterminate;
                        if (thirdState == ThirdStateMode.MixedChecked)
                        {
                            this.Checked = true;
                            this.ImageIndex = (int)(CheckedStateMode.MixedChecked);
                        }
                        else if (thirdState == ThirdStateMode.MixedUnChecked)
                        {
                            this.Checked = false;
                            this.ImageIndex = (int)(CheckedStateMode.MixedUnChecked);
                        }
                        else if (thirdState == ThirdStateMode.Undetermined)
                        {
                            this.Checked = false;
                            this.ImageIndex = (int)(CheckedStateMode.Undetermined);
                        }
                        break;
                    // A third state left over from an earlier ThirdState setting also returns to
                    // UnChecked.
                    case (int)CheckedStateMode.MixedChecked:
                    case (int)CheckedStateMode.MixedUnChecked:
                    case (int)CheckedStateMode.Undetermined:
                        Checked = false;
                        CheckState = CheckState.Unchecked;
                        this.ImageIndex = (int)(CheckedStateMode.UnChecked);
                        break;
                    default:
                        Checked = false;
                        CheckState = CheckState.Unchecked;
                        this.ImageIndex = (int)(CheckedStateMode.UnChecked);
                        break;

                }

            }
            // Runs for every click past the size check, so CheckedChanged fires even when the
            // click missed the embedded box. This MouseClick hides the base event, which the
            // override never raises.
            MouseClick?.Invoke(this, e);
            Focus();
            OnCheckedChanged(null);
        }
    }
}
