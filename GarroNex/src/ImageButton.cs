using System.Collections.Generic;
using System.Windows.Media.Imaging;

// A button that shows an image for each of its states: m_Images[true] when enabled, m_Images[false] when not.
internal class ImageButton : System.Windows.Controls.Button
{
    /// <summary>
    /// Keys: true for the enabled image, false for the disabled one.
    /// </summary>
    private Dictionary<bool, BitmapImage> m_Images = null;

    /// <summary>
    /// Shows the image for the current state at once, so a button disabled before this call still
    /// gets its disabled image.
    /// </summary>
    internal void SetIMG(Dictionary<bool, BitmapImage> img)
    {
        m_Images = img;
        SetEnabled(IsEnabled);
    }

    // Shows the image of the given state; IsEnabled itself is left as it is
    // (Module1 calls this from IsEnabledChanged).
    internal void SetEnabled(bool enabled)
    {
        BitmapImage bitmap;
        // With no dictionary, no image for the state, or a null image, the content already shown
        // stays.
        if (m_Images == null || !m_Images.TryGetValue(enabled, out bitmap) || bitmap == null)
            return;

        Content = Module1.CreateImageFromBitmap(bitmap);
    }
}
