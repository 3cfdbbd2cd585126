/*
 * Draws a Forms image button on Android as a native button with a scaled picture beside its text.
 * SetImageSourceAsync runs when an element is attached and again whenever its Source property
 * changes. It loads the source through a handler chosen by source type and scales it to the
 * requested size, converted from density-independent units to pixels. It then places the image on
 * the side given by Orientation. One shared touch listener is attached to every such button, and
 * the image appears only after the awaited load finishes.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Java.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using ImageButton = communityhealth.ImageButton;
using Application = Android.App.Application;

[assembly: ExportRenderer(typeof(communityhealth.ImageButton), typeof(communityhealth.Android.ImageButtonRenderer))]

namespace communityhealth.Android
{
    public class ImageButtonRenderer : ButtonRenderer
    {
        /// <summary>
        /// Typed view of Element; null while no element is attached, since casting null yields
        /// null.
        /// </summary>
        private ImageButton ImageButton => (ImageButton)Element;

        /// <summary>
        /// Chooses the loader by the source's runtime type. Any other type, or a null source, gets
        /// null, which GetBitmapAsync turns into a null bitmap, so no image is set.
        /// </summary>
        private static IImageSourceHandler GetHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;
            if (source is UriImageSource)
            {
                returnValue = new ImageLoaderSourceHandler();
            }
            else if (source is FileImageSource)
            {
                returnValue = new FileImageSourceHandler();
            }
            else if (source is StreamImageSource)
            {
                returnValue = new StreamImagesourceHandler();
            }
            return returnValue;
        }

        private int GetWidth(int requestedWidth)
        {
            // A request of zero or less falls back to 50 units. For example, an unset
            // ImageWidthRequest of 0 becomes 50, which is 100 pixels at density 2.
            return requestedWidth <= 0 ? 50 : requestedWidth;
        }

        private int GetHeight(int requestedHeight)
        {
            // Same fallback as GetWidth, applied to the height.
            return requestedHeight <= 0 ? 50 : requestedHeight;
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {

            base.OnElementChanged(e);
            // The native control is read after base.OnElementChanged, which creates it; the
            // listener is the shared instance, not one per button.
            var button = Control as Button;
            button?.SetOnTouchListener(TouchListener.Instance.Value);

            if (Element != null && Element.Font != Xamarin.Forms.Font.Default && button != null)
            {
            }

            // There is nothing to load when the element is detached or has no image source, so the
            // button keeps only its text.
            if (Element == null || ImageButton.Source == null)
            {
                return;
            }
            await SetImageSourceAsync(Control, ImageButton);

        }

        private async Task SetImageSourceAsync(global::Android.Widget.Button targetButton, ImageButton model)
        {
            var iSource = model.Source;
            Bitmap bitmap;
            using (bitmap = await GetBitmapAsync(iSource))
            {
                // A null bitmap, from an unsupported source type or a handler that returns none,
                // leaves the button's current drawables unchanged.
                if (bitmap == null)
                    return;
                var drawable = new BitmapDrawable(bitmap);
                var scaledDrawable = GetScaleDrawable(drawable, GetWidth(model.ImageWidthRequest), GetHeight(model.ImageHeightRequest));

                Drawable leftImage = null;
                Drawable rightImage = null;
                Drawable topImage = null;
                Drawable bottomImage = null;

                // Gap in pixels between the image and the text.
                targetButton.CompoundDrawablePadding = 10;

                // Left and right placements also align the text to that side and center it
                // vertically; top and bottom leave gravity as it is. An orientation that matches
                // no case leaves all four null, so the call below clears any images.
                switch (model.Orientation)
                {
                    case ImageOrientation.ImageToLeft:
                        targetButton.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                        leftImage = scaledDrawable;
                        break;
                    case ImageOrientation.ImageToRight:
                        targetButton.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
                        rightImage = scaledDrawable;
                        break;
                    case ImageOrientation.ImageOnTop:
                        topImage = scaledDrawable;
                        break;
                    case ImageOrientation.ImageOnBottom:
                        bottomImage = scaledDrawable;
                        break;
                }

               
              

                // SetCompoundDrawables draws each image at the bounds already set on it, which is
                // why GetScaleDrawable sets them. Clearing the background resource then removes
                // the default button background.
                targetButton.SetCompoundDrawables(leftImage, topImage, rightImage, bottomImage);
                targetButton.SetBackgroundResource(0);
            }
        }

        private async Task<Bitmap> GetBitmapAsync(ImageSource source)
        {
            IImageSourceHandler handler = GetHandler(source);
            Bitmap returnValue = null;
            if (handler == null)
                return returnValue;
            // The handler loads the image with the renderer's Android context.
            returnValue = await handler.LoadImageAsync(source, Context);
          
            return returnValue;

        }

        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only a Source change reloads the image. Changes to Orientation or the size requests
            // take effect only on the next reload.
            if (e.PropertyName == communityhealth.ImageButton.SourceProperty.PropertyName)
            {
                var targetButton = Control as Button;
                await SetImageSourceAsync(targetButton, ImageButton);
            }
        }

        private Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
            // Width and height are converted to pixels; for example, 50 at density 2.625 gives 131
            // after truncation. The returned drawable is the one the ScaleDrawable wraps, with
            // fixed bounds from 0,0 to those pixel sizes.
            var scaled = new ScaleDrawable(drawable, (int)GravityFlags.NoGravity, RequestToPixels(width), RequestToPixels(height));
            var wrapper = scaled.Drawable;
            wrapper.SetBounds(0, 0, RequestToPixels(width), RequestToPixels(height));
            return wrapper;
        }

        public int RequestToPixels(int sizeRequest)
        {
            return (int)(sizeRequest * Resources.DisplayMetrics.Density);
        }

        private class TouchListener : Java.Lang.Object, global::Android.Views.View.IOnTouchListener
        {
            /// <summary>
            /// Created on first use and shared by all image buttons; it holds no per-button state.
            /// </summary>
            public static readonly Lazy<TouchListener> Instance = new Lazy<TouchListener>(() => new TouchListener());

            private TouchListener()
            {
            }

            public bool OnTouch(global::Android.Views.View v, MotionEvent e)
            {
                // The renderer is found through the view's Tag, and views whose Tag is not a
                // ButtonRenderer are ignored.
                var renderer = v.Tag as ButtonRenderer;
                if (renderer != null)
                {
                    // On press-down, the native text is reset from the element's Text.
                    if (e.Action == MotionEventActions.Down)
                    {
                        ((TextView)renderer.Control).Text = renderer.Element.Text;
                    }
                }
                // Returning false leaves the event unconsumed, so normal press and click handling
                // still runs.
                return false;
            }
        }
    }
}
