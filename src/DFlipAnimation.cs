/*
 * Flips a Domino view about its vertical centre axis over 600 ms, with no fill before or after.
 * Initialize records the pivot and clears the flip state. Each frame, ApplyTransformation turns
 * elapsed time into a Y rotation and toggles the view's Back flag once, at the midpoint. It then
 * writes a camera-derived matrix into the frame's transformation. Calling reverse before the run
 * turns it the other way.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace fenmevan
    {
    public class DFlipAnimation : Android.Views.Animations.Animation
        {

        public DFlipAnimation(Domino view)
            {
            cView = view;
            Duration = 600;
            FillEnabled = false;
            FillAfter = false;
            Interpolator = new LinearInterpolator();
            }

        private Camera camera;
        private Domino cView;
        private float centerX;
        private float centerY;
        private bool forward = true;
        private bool half = false;

        public virtual void reverse()
            {
            forward = false;
            }

        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
            {
            base.Initialize(width, height, parentWidth, parentHeight);
            centerX = width / 2;
            centerY = height / 2;
            camera = new Camera();
            half = false;
            }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
            float angle;
            // The radian round trip reduces to angle = 180 * interpolatedTime, so the first half
            // runs from 0 to 90 degrees; for example, 0.25 gives 45.
            double x = Math.PI * interpolatedTime;
            float d = (float)(180 * x / Math.PI);
            angle = d; 
            if (interpolatedTime >= .5f)
                {
                // half limits the face swap to one per run; Initialize and the final frame reset
                // it.
                if (!half)
                    {
                    if (interpolatedTime < 1f)
                        {
                        cView.Back = !(cView.Back);
                        half = true;
                        }
                    }
                // Shifting by 180 makes the second half run from -90 back to 0 (0.75 gives -45),
                // so the face changes while the view is edge-on.
                angle -= 180;
                }

            if (interpolatedTime == 1f)
                half = false;

            if (forward) angle = -angle;
            Matrix matrix = t.Matrix;
            camera.Save();

            camera.RotateY(angle);
            camera.GetMatrix(matrix);
            camera.Restore();

            // The rotation pivots on the view's centre: the centre is moved to the origin before
            // the camera matrix and moved back after it.
            matrix.PreTranslate(-centerX, -centerY);
            matrix.PostTranslate(centerX, centerY);
            }

        }
    }
