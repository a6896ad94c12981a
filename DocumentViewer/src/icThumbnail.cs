/*
 * Shows one page image as a small fixed-size tile in a horizontal strip of thumbnails. Each tile
 * wraps its own GdViewer, which displays a GdPicture image it finds by ID. A press on a tile asks
 * the parent DocViewerControl to select it. The next mouse move starts a drag whose data is the
 * tile's Position. Size, spacing and the drag flag are static, so every tile shares them. A change
 * to the size or offsets therefore affects the layout of all tiles shown afterwards.
 */
using System;
using System.Windows.Forms;
using GdPicture;
using System.Collections.Generic;

namespace DocumentViewer
{
    public class icThumbnail
    {
        private DocViewerControl m_Parent = null;
        private GdViewer m_ThumbViewer = new GdViewer();
        
        private int m_ThumbnailImageID = 0;
        private int m_Position = 0;
        private string m_FileName="";
        private int m_FilePageNo = 1;
        
        /// <summary>
        /// Shared by all tiles. The slot width is m_Size + m_xOffset, which is 90 pixels by
        /// default.
        /// </summary>
        private static int m_Size = 80;
        private static int m_xOffset = 10;
        private static int m_yOffset = 5;
        private static bool m_AllowDragDrop = true;
        /// <summary>
        /// There is a single flag for all tiles, so a press on one tile and a move over another
        /// still count as one drag gesture.
        /// </summary>
        private static bool m_MouseButtonDown = false;
        public static int ThumbnailSize
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
        public static int X_Offset
        {
            get { return m_xOffset; }
            set { m_xOffset = value; }
        }

        public static int Y_Offset
        {
            get { return m_yOffset; }
            set { m_yOffset = value; }
        }

        public static bool AllowDragDrop
        {
            get { return m_AllowDragDrop; }
            set { m_AllowDragDrop = value; }
        }
        public static void ReleaseDrag()
        {
            m_MouseButtonDown = false;
        }
        /// <summary>
        /// Converts a horizontal pixel coordinate in the strip to a slot number by dividing by the
        /// slot width and rounding up. With the defaults, x = 135 gives Ceiling(135 / 90.0) =
        /// Ceiling(1.5) = 2. A coordinate of 0 gives 0.
        /// </summary>
        public static int GetPosition(int xCoordinate)
        {
            return (int)Math.Ceiling(xCoordinate / ((m_Size + m_xOffset) * 1.0));
        }

        public int Position
        {
            get
            {
                return m_Position;
            }
            set
            {
                m_Position = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        public int FilePageNo
        {
            get
            {
                return m_FilePageNo;
            }
        }

        /// <summary>
        /// The caller passes the ID of an image that is already loaded, and the tile takes over
        /// releasing it in Dispose.
        /// </summary>
        public icThumbnail(DocViewerControl parentForm, int thumbID, int nPosition, string strFileName,int filePageNo)
        {
            m_Parent = parentForm;

            m_ThumbnailImageID = thumbID;
            m_Position = nPosition;
            m_FileName = strFileName;
            m_FilePageNo = filePageNo;
            // The viewer is licensed before any display call is made on it.
            m_ThumbViewer.SetLicenseNumber(GDHelper.GetGDLicenseKey());

            m_ThumbViewer.Width = m_Size;
            m_ThumbViewer.Height = m_Size;
            m_ThumbViewer.AutoScroll = false;
            m_ThumbViewer.BorderStyle = BorderStyle.Fixed3D;
            m_ThumbViewer.VerticalScroll.Visible = false;
            m_ThumbViewer.HorizontalScroll.Visible = false;
            m_ThumbViewer.EnableMenu = false;
            m_ThumbViewer.Cursor = Cursors.Arrow;
            m_ThumbViewer.MouseMode = ViewerMouseMode.MouseModeDefault;
            m_ThumbViewer.EnableMouseWheel = false;

            m_ThumbViewer.DisplayFromGdPictureImage(m_ThumbnailImageID);

            // The mouse handlers get the owning tile back from this Tag.
            m_ThumbViewer.Tag = this;
            m_ThumbViewer.MouseDown += new MouseEventHandler(m_ThumbViewer_MouseDown);
            m_ThumbViewer.MouseMove += new MouseEventHandler(m_ThumbViewer_MouseMove);
            m_ThumbViewer.MouseUp += new MouseEventHandler(m_ThumbViewer_MouseUp);
        }

        public void DeSelect()
        {
            m_ThumbViewer.BorderStyle = BorderStyle.Fixed3D;
        }

        /// <summary>
        /// Selection is shown only through the border style. DeSelect restores the raised border.
        /// </summary>
        public void Select()
        {
            m_ThumbViewer.BorderStyle = BorderStyle.FixedSingle;
        }

        public void Dispose()
        {
            // Frees the GdPicture image held by ID and the tile's viewer; the tile must not be shown
            // again afterwards.
            m_ThumbViewer.ReleaseGdPictureImage(m_ThumbnailImageID);
            m_ThumbViewer.Dispose();
        }

        public void Show(Panel thumbPanel)
        {
            m_ThumbViewer.Top = m_yOffset;
            // Slot n starts one offset in from the left edge. With the defaults, position 2 is
            // placed at 10 + 2 * 90 = 190.
            m_ThumbViewer.Left = m_xOffset + (m_Position * (m_Size + m_xOffset));
            thumbPanel.Controls.Add(m_ThumbViewer);
        }

        public void Hide(Panel thumbPanel)
        {
            thumbPanel.Controls.Remove(m_ThumbViewer);
        }

        private void m_ThumbViewer_Click(object sender, EventArgs e)
        {
            m_Parent.SelectThumbnail(this);
        }

        private void m_ThumbViewer_MouseDown(object sender,EventArgs e)
        {
            // Selection happens on press, before any drag begins.
            m_Parent.SelectThumbnail(this);
            m_MouseButtonDown = true;
        }

        private void m_ThumbViewer_MouseMove(object sender, EventArgs e)
        {
            GdViewer thumb = (GdViewer)sender;
            // The drag starts only on the first move after a press and only while dragging is
            // allowed. The dropped data is the tile's Position as an int.
            if (m_MouseButtonDown && m_AllowDragDrop)
            {
                icThumbnail thumbnail = (icThumbnail)thumb.Tag;
                if (thumbnail != null) thumb.DoDragDrop(thumbnail.Position, DragDropEffects.Move);
            }
            // The flag is cleared after each move, so one press yields at most one drag.
            m_MouseButtonDown = false;
        }

        private void m_ThumbViewer_MouseUp(object sender, EventArgs e)
        {
            m_MouseButtonDown = false;
        }
    }
}
