/*
 * Shows a System.Drawing bitmap in a WPF Image and steps through its frames with ImageAnimator.
 * Setting AnimatedBitmap stops the previous bitmap's animation, shows the current frame, registers
 * for frame changes and raises a bubbling routed event with the old and new bitmap. Frame changes
 * are signalled off the UI thread, so OnFrameChanged queues ShowFrame on the dispatcher, which
 * advances the frame and rebuilds Source.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Fendavel.MSystemHlp.Image
{
    /// <summary>
    /// An image element that plays an animated bitmap (a GIF) frame by frame.
    /// </summary>
    public class AnimatedGIFImage : System.Windows.Controls.Image, IDisposable
    {
        public static readonly DependencyProperty AnimatedBitmapProperty = DependencyProperty.Register(
            "AnimatedBitmap", typeof(Bitmap), typeof(AnimatedGIFImage), new PropertyMetadata(null, OnAnimatedBitmapChanged));

        public static readonly RoutedEvent AnimatedBitmapChangedEvent = EventManager.RegisterRoutedEvent(
            "AnimatedBitmapChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Bitmap>), typeof(AnimatedGIFImage));

        public event RoutedPropertyChangedEventHandler<Bitmap> AnimatedBitmapChanged
        {
            add { AddHandler(AnimatedBitmapChangedEvent, value); }
            remove { RemoveHandler(AnimatedBitmapChangedEvent, value); }
        }

        public Bitmap AnimatedBitmap
        {
            get { return (Bitmap)GetValue(AnimatedBitmapProperty); }
            set { SetValue(AnimatedBitmapProperty, value); }
        }

        private static void OnAnimatedBitmapChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var image = (AnimatedGIFImage)element;
            var oldBitmap = (Bitmap)e.OldValue;
            var newBitmap = (Bitmap)e.NewValue;
            if (oldBitmap != null)
            {
                // StopAnimate removes this control's handler for the old bitmap, so that bitmap no
                // longer triggers frame updates.
                ImageAnimator.StopAnimate(oldBitmap, image.OnFrameChanged);
            }
            if (newBitmap != null)
            {
                image.ShowFrame();
                ImageAnimator.Animate(newBitmap, image.OnFrameChanged);
            }
            image.RaiseEvent(new RoutedPropertyChangedEventArgs<Bitmap>(oldBitmap, newBitmap, AnimatedBitmapChangedEvent));
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            // BeginInvoke queues the work without blocking the animator's thread. ShowFrame reads
            // a dependency property, which is only allowed on the dispatcher thread.
            Dispatcher.BeginInvoke((Action)ShowFrame);
        }

        private void ShowFrame()
        {
            Bitmap bitmap = AnimatedBitmap;
            if (bitmap == null)
            {
                return;
            }
            // UpdateFrames moves the bitmap to the frame due now. That frame is then copied into a
            // new BitmapSource.
            ImageAnimator.UpdateFrames(bitmap);
            Source = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Stops the animation.
        /// </summary>
        public void Dispose()
        {
            // Clearing the property runs OnAnimatedBitmapChanged, which stops the animation.
            AnimatedBitmap = null;
        }
    }
}
