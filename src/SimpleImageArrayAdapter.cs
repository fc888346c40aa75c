/*
 * Supplies the rows of an image spinner, drawing each drawable as the background of an ImageView
 * centred in a RelativeLayout. The closed spinner shows the chosen image at half size on light
 * grey. The drop-down shows full-size images on black, and when sp is set the selected one is on
 * blue-violet. Recycled rows are updated in place rather than rebuilt.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace fenmevan
    {
    public class SimpleImageArrayAdapter : ArrayAdapter<BitmapDrawable>
        {
        private List<BitmapDrawable> _images;
        public mUtils.mSpinner sp;
        /// <summary>
        /// Width and height in pixels for drop-down rows; closed-view rows use half, so 200 gives
        /// 100 and 201 also gives 100.
        /// </summary>
        int _w = 200;
        int _h = 200;
        public SimpleImageArrayAdapter(Context context, List<BitmapDrawable> images,int w=200,int h=200)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, images)
            {
            _images = images;
            _w = w;
            _h = h;
            }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
            {
            Color clr = Color.Black;

            if ((sp != null) && (position == sp.SelectedItemPosition))
                {
                clr = Color.BlueViolet;
                }

            // A recycled row is expected to be a RelativeLayout made by getImageForPosition, with
            // the ImageView as its first child. Only its colour and image change, and it keeps the
            // size it was created with.
            if (convertView != null)
                {
                (convertView as RelativeLayout).SetBackgroundColor(clr);
                (convertView as RelativeLayout).GetChildAt(0).Background =  _images[position];

                return convertView;
                }
            else
                {
                return getImageForPosition(position, clr,true);
                }
            }

        public override View GetView(int position, View convertView, ViewGroup parent)
            {
            if (convertView != null)
                {
                (convertView as RelativeLayout).SetBackgroundColor(Color.LightGray);
                (convertView as RelativeLayout).GetChildAt(0).Background = _images[position];
                return convertView;
                }
            else
                {
                return getImageForPosition(position,Color.LightGray,false);
                }
            }

        private View getImageForPosition(int position, Color clr, bool drop)
            {
            RelativeLayout rl = new RelativeLayout(base.Context);
            rl.SetBackgroundColor(clr);

            ImageView imageView = new ImageView(base.Context);
            imageView.Background = _images[position];
            rl.AddView(imageView);

            // AddView gave the ImageView default RelativeLayout parameters, so this cast works
            // only after the view has been added.
            RelativeLayout.LayoutParams imageParams = (RelativeLayout.LayoutParams)imageView.LayoutParameters;
            if (drop)
                {
                imageParams.Width = _w;
                imageParams.Height = _h;
                }
            else
                {
                imageParams.Width = _w / 2;
                imageParams.Height = _h / 2;
                }
            // Centres the image within the row, whatever size the spinner gives the row.
            imageParams.AddRule(LayoutRules.CenterInParent);

            imageView.LayoutParameters = (ViewGroup.LayoutParams)imageParams;
            return rl;
            }
        }
    }
