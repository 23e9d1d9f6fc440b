/*
 * Builds a borderless, draggable window that lists every stored YouTube content type, each with a
 * button whose icon shows its current category, and lets the user pick a new category from a
 * context menu. The constructor reads all YoutubeContentData rows once and adds a label and an
 * icon button per row to a two-column table. A button click records the button in selectedButton
 * and opens the menu. Each menu handler then swaps that button's icon and writes the matching
 * UserSelect value to the first row with the same ContentType. While the form is active it also
 * acts as an application-wide message filter that sends mouse-wheel input to the list panel.
 */
using Flow.Properties;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Flow {
    public partial class ChangeUserProcessingYoutubeForm : Form, IMessageFilter
    {
        #region PInvoke
        /// <summary>
        /// These two values are sent together so that a press anywhere in the form acts like a
        /// press on a title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HTCAPTION = 0x2;
        #endregion

        [DllImport("User32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Button whose menu is open. Every menu handler reads it, and it is set just before the
        /// menu is shown.
        /// </summary>
        private Button selectedButton;
        
        public ChangeUserProcessingYoutubeForm()
        {
            InitializeComponent();

            // The context is disposed when the loop ends. The controls keep only text and images,
            // so the entities are not needed afterwards.
            using (MyDbContext context = new MyDbContext())
            {
                foreach (YoutubeContentData app in context.YoutubeContentData)
                {
                    Label label = new Label();
                    label.Text = app.ContentType;
                    label.ForeColor = Color.White;
                    label.TextAlign = ContentAlignment.MiddleCenter;
                    label.Dock = DockStyle.Top;
                    label.Height = 32;

                    label.MouseDown += Form_MouseDown;
                    label.MouseEnter += control_MouseEnter;
                    label.MouseLeave += control_MouseLeave;
                    // The label and the button are added in turn, so each label lands in the first
                    // column of the two-column table and its button sits beside it in the second.
                    tableLayoutPanel2.Controls.Add(label);

                    Button button = new Button();
                    button.Size = new Size(34, 32);
                    button.BackColor = Color.White;
                    // The button name carries ContentType so the menu handlers can find the row
                    // again by that value.
                    button.Name = label.Text;

                    // A user choice takes precedence over the server category; for example,
                    // UserSelect 2 with ContentCategory 1 shows the speech bubbles. A value
                    // outside 0 to 7 leaves the button without an image.
                    switch (app.UserSelect != null ? app.UserSelect.Value : app.ContentCategory.Value)
                    {
                        case 0:
                            button.Image = Resources.notallowed;
                            break;
                        case 1:
                            button.Image = Resources.music;
                            break;
                        case 2:
                            button.Image = Resources.speechbubbles;
                            break;
                        case 3:
                            button.Image = Resources.video;
                            break;
                        case 4:
                            button.Image = Resources.phone;
                            break;
                        case 5:
                            button.Image = Resources.generic;
                            break;
                        case 6:
                            button.Image = Resources.cone;
                            break;
                        case 7:
                            button.Image = Resources.browser2;
                            break;

                    }
                    // The lambda captures this iteration's button, so each click selects its own
                    // button. The menu opens at the cursor, converted to form coordinates.
                    button.Click += (obj, args) =>
                    {
                        selectedButton = button;
                        outputProcessingcontextMenuStrip.Show(this, PointToClient(Cursor.Position));
                    };
                    button.MouseEnter += control_MouseEnter;
                    button.MouseLeave += control_MouseLeave;
                    tableLayoutPanel2.Controls.Add(button);
                }
            }
        }

        /// <summary>
        /// Releasing the mouse capture the control took on mouse down, then sending a caption hit,
        /// lets Windows run its usual window drag, which a borderless form otherwise lacks.
        /// </summary>
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
        }

        #region IMessageFilter
        /// <summary>
        /// Set by enter events and cleared by leave events of the form's controls; it decides
        /// whether wheel messages are rerouted.
        /// </summary>
        private bool _IsMouseOverControl = false;

        private void control_MouseEnter(object sender, EventArgs e)
        {
            _IsMouseOverControl = true;
        }

        private void control_MouseLeave(object sender, EventArgs e)
        {
            _IsMouseOverControl = false;
        }

        /// <summary>
        /// Runs for every message the application loop dispatches while the filter is registered. A
        /// wheel message over the form is sent to tableLayoutPanel2 so the list scrolls wherever
        /// the focus is, and returning true drops the original message. The unchecked casts fit the
        /// 64-bit parameters into the int signature, keeping the low 32 bits that hold the wheel
        /// delta and the pointer position.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 522) // WM_MOUSEWHEEL
            {
                if (_IsMouseOverControl)
                {
                    SendMessage(this.tableLayoutPanel2.Handle, m.Msg, unchecked((int)m.WParam.ToInt64()), unchecked((int)m.LParam.ToInt64()));
                    return true;
                }
            }
            return false;
        }
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The bypass choice writes 0. The icon changes even when no row matches.
        /// </summary>
        private void noneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectedButton.Image = Resources.notallowed;
            using (MyDbContext context = new MyDbContext())
            {
                // Only the first row with this ContentType is updated, though the table allows one
                // such row per content language.
                YoutubeContentData exists = context.YoutubeContentData.Where(x => x.ContentType == selectedButton.Name).FirstOrDefault();
                if (exists != null)
                {
                    exists.UserSelect = 0;
                    context.SaveChanges();
                }
            }
        }

        private void musicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectedButton.Image = Resources.music;
            using (MyDbContext context = new MyDbContext())
            {
                YoutubeContentData exists = context.YoutubeContentData.Where(x => x.ContentType == selectedButton.Name).FirstOrDefault();
                if (exists != null)
                {
                    exists.UserSelect = 1;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Movie writes 3 and voice writes 2 below, the same codes the constructor's switch maps to
        /// the video and speech bubble images.
        /// </summary>
        private void videoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectedButton.Image = Resources.video;
            using (MyDbContext context = new MyDbContext())
            {
                YoutubeContentData exists = context.YoutubeContentData.Where(x => x.ContentType == selectedButton.Name).FirstOrDefault();
                if (exists != null)
                {
                    exists.UserSelect = 3;
                    context.SaveChanges();
                }
            }
        }

        private void voiceRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectedButton.Image = Resources.speechbubbles;
            using (MyDbContext context = new MyDbContext())
            {
                YoutubeContentData exists = context.YoutubeContentData.Where(x => x.ContentType == selectedButton.Name).FirstOrDefault();
                if (exists != null)
                {
                    exists.UserSelect = 2;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Generic writes 5, matching the generic image in the constructor's switch.
        /// </summary>
        private void genericToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectedButton.Image = Resources.generic;
            using (MyDbContext context = new MyDbContext())
            {
                YoutubeContentData exists = context.YoutubeContentData.Where(x => x.ContentType == selectedButton.Name).FirstOrDefault();
                if (exists != null)
                {
                    exists.UserSelect = 5;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes the filter when the form closes while still active, so the closed form does not
        /// stay in the application's filter list.
        /// </summary>
        private void ChangeUserProcessingYoutubeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Registering on activation and removing on deactivation limits the wheel rerouting to the
        /// time this form is in front.
        /// </summary>
        private void ChangeUserProcessingWebsiteForm_Activated(object sender, EventArgs e)
        {
            Application.AddMessageFilter(this);
        }

        private void ChangeUserProcessingWebsiteForm_Deactivate(object sender, EventArgs e)
        {
            Application.RemoveMessageFilter(this);
        }
    }
}
