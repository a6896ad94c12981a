// Stand-in for the commercial imaging SDK (namespace GdPicture): the enums its callers use.
// Written from how the callers use them. Where the calling files spell one member in several
// ways (they come from different SDK versions), every spelling is declared with the same value.

namespace GdPicture
{
    /// <summary>Result of an imaging or viewer call; callers compare with OK.</summary>
    public enum GdPictureStatus
    {
        OK = 0,
        GenericError = 1,
        InvalidParameter = 2,
        FileNotFound = 3,
        UnsupportedImageFormat = 4,
    }

    /// <summary>Format of an image's source.</summary>
    public enum DocumentFormat
    {
        DocumentFormatUNKNOWN = 0,
        DocumentFormatTIFF = 1,
        DocumentFormatJPEG = 2,
        DocumentFormatPNG = 3,
        DocumentFormatBMP = 4,
        DocumentFormatGIF = 5,
        DocumentFormatPDF = 6,
    }

    /// <summary>Compression of TIFF pages written by the TiffSave / TiffAdd calls.</summary>
    public enum TiffCompression
    {
        /// <summary>LZW for colour and grey pages, CCITT group 4 for black-and-white pages.</summary>
        CompressionAUTO = 0,
        CompressionLZW = 2,
    }

    /// <summary>Interpolation the viewer uses to draw a zoomed page.</summary>
    public enum DisplayQuality
    {
        DisplayQualityHighQualityBicubic = 0,
        BICUBIC = 0,
        Quality = 0,
        HighQualityBilinearInterpolation = 1,
    }

    /// <summary>Where a page smaller than the viewer is placed: always in the middle.</summary>
    public enum ViewerDocumentAlignment
    {
        DocumentAlignmentMiddleCenter = 0,
        MiddleAndCenter = 0,
        CenterCenter = 0,
        Center = 0,
    }

    /// <summary>Which part of a page larger than the viewer is shown first.</summary>
    public enum ViewerDocumentPosition
    {
        TopAndLeft = 0,
        /// <summary>Top edge, centred across.</summary>
        Top = 1,
        DocumentPositionMiddleCenter = 2,
        CenterCenter = 2,
    }

    /// <summary>Mouse button that drives the viewer's mouse mode.</summary>
    public enum MouseButton
    {
        MouseButtonLeft = 0,
        LeftButton = 0,
    }

    /// <summary>What dragging with the mouse does in the viewer.</summary>
    public enum ViewerMouseMode
    {
        /// <summary>Nothing; only the mouse events are raised.</summary>
        MouseModeDefault = 0,
        /// <summary>Dragging draws a rectangle that stays (IsRect, GetRectCoordinatesOnDocument).</summary>
        MouseModeAreaSelection = 1,
        /// <summary>Dragging draws a rectangle and zooms to it when the button is released.</summary>
        MouseModeAreaZooming = 2,
        Zoom = 2,
        /// <summary>Dragging moves the page (scrolls).</summary>
        MouseModePan = 3,
        HandTool = 3,
    }

    /// <summary>What the mouse wheel does in the viewer.</summary>
    public enum ViewerMouseWheelMode
    {
        /// <summary>Scrolls up and down.</summary>
        Default = 0,
        DefaultModifierNone = 0,
        /// <summary>Zooms in and out by ZoomStep percent.</summary>
        MouseWheelModeZoom = 1,
        Zoom = 1,
    }

    /// <summary>How the viewer chooses its zoom.</summary>
    public enum ViewerZoomMode
    {
        /// <summary>The Zoom property as set.</summary>
        ZoomModeCustom = 0,
        /// <summary>One image pixel per screen pixel.</summary>
        ZoomMode100 = 1,
        /// <summary>The whole page fits in the viewer.</summary>
        ZoomModeFitToViewer = 2,
        FitBestFit = 2,
        /// <summary>The page width fills the viewer.</summary>
        ZoomModeWidthViewer = 3,
        FitWidth = 3,
        /// <summary>The page height fills the viewer.</summary>
        ZoomModeHeightViewer = 4,
    }
}
