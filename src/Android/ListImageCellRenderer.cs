/*
 * Restyles the native row that the Forms image cell renderer builds for list image cells. It pads
 * the row, sets a one-pixel divider on the containing list, fixes the icon size, styles the title
 * with a bundled font and hides the detail line.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportCell(typeof(communityhealth.ListImageCell), typeof(communityhealth.Android.ListImageCellRenderer))]

namespace communityhealth.Android
{
    public class ListImageCellRenderer : ImageCellRenderer
    {
        public ListImageCellRenderer() : base()
        {
            
        }

        protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Context context)
        {
            // The casts below rely on the base layout: an ImageView first, then a LinearLayout
            // holding the title and detail TextViews. Any other layout would throw
            // InvalidCastException.
            LinearLayout cell = (LinearLayout)base.GetCellCore(item, convertView, parent, context);
            // Padding in pixels: 20 on the left, 30 on top and bottom, none on the right.
            cell.SetPadding(20, 30, 0, 30);
            cell.DividerPadding = 50;


            ShapeDrawable shapeDrawable = new ShapeDrawable();
            shapeDrawable.SetIntrinsicHeight(1);
            shapeDrawable.Paint.Set(new Paint { Color = Xamarin.Forms.Color.FromHex("00FFFFFF").ToAndroid() });

       

            // The divider is set on the whole parent ListView, so each row creation applies it
            // again.
            if (parent is global::Android.Widget.ListView)
            {
                ((global::Android.Widget.ListView)parent).Divider = shapeDrawable;
                ((global::Android.Widget.ListView)parent).DividerHeight = 1;
            }

            ImageView imageView = (ImageView)cell.GetChildAt(0);
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            // The icon is fixed at 60 by 60 pixels and scaled to fit inside.
            imageView.LayoutParameters.Width = 60;
            imageView.LayoutParameters.Height = 60;

            LinearLayout textLayout = (LinearLayout)cell.GetChildAt(1);
            textLayout.SetGravity(GravityFlags.CenterVertical);


            TextView textView = (TextView)textLayout.GetChildAt(0);
            textView.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());
            textView.Gravity = GravityFlags.CenterVertical;
            Typeface tf = Typeface.CreateFromAsset(Forms.Context.Assets, "Neris-Light.otf");
            textView.TextSize = 16;
            textView.Typeface = tf;


            TextView textViewDetail = (TextView)textLayout.GetChildAt(1);
            // Gone removes the detail line from layout, so it takes no space.
            textViewDetail.Visibility = ViewStates.Gone;



           
            return cell;
        }

    }
}
