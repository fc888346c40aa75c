/*
 * Shows an about dialog with no title bar that lists the program name, version and edition. It
 * also has two buttons that hand off to other apps: one opens an email draft to support with the
 * version in the subject, and the other opens the web page. OnCreate adds the buttons in code to
 * the inflated layout, and both route to one click handler that tells them apart by iTag. Each
 * hand-off first checks that some app can handle it and shows a toast when none can.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace fenmevan
    {
    public class GameAbout : Dialog
        {
        LinearLayout cmd;
        LinearLayout main;
        LinearLayout content;

        public GameAbout(Context cn):base(cn,Android.Resource.Style.ThemeBlackNoTitleBar)
            {
            }

        public GameAbout(Context cn, int r)
            : base(cn, r)
            {
            }

        public override void Dismiss()
            {
            base.Dismiss();
            }

        protected override void OnCreate(Bundle savedInstanceState)
            {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.about);

            cmd = FindViewById<LinearLayout>(Resource.Id.cmd);
            main = FindViewById<LinearLayout>(Resource.Id.main);
            content = FindViewById<LinearLayout>(Resource.Id.content);

            // The button side is 52 density-independent pixels, converted to physical pixels with
            // the screen density. iTag 1 selects the email branch in cm_cHandler; iTag 2 selects
            // the web branch.
            cmButton support = new cmButton(Card._Activity);
            support.Set((int)(52 * Data.metrics.Density));
            support.circle = false;
            support.color = Color.White;
            support.Text = @"[";
            support.iTag = 1;
            support.cHandler +=new cmButton.ClickHandler(cm_cHandler);
            cmd.AddView(support);


            support = new cmButton(Card._Activity);
            support.Set((int)(52 * Data.metrics.Density));
            support.circle = false;
            support.color = Color.White;
            support.Text = @"\";
            support.iTag = 2;
            support.cHandler += new cmButton.ClickHandler(cm_cHandler);
            cmd.AddView(support);

            TextView textv = new TextView(Card._Activity);
            // The text shows the name and version numbers on separate lines, then Trial or Full
            // depending on mVersion.IsTrial.
            textv.Text = string.Format("{0} ({1} in {2})\nv.{3}.{4}.{5}.{6}\n{7}", mUtils.Res.ByName("PRGNAME"), 1567, 1, mVersion.v1, mVersion.v2, mVersion.v3, mVersion.IsTrial ? "Trial" : "Full",mUtils.Res.ByName("C"));
            content.AddView(textv);
            }


        private void cm_cHandler(object sender)
            {
            int n=(sender as cmButton).iTag;
            switch (n)
                {
                case 1:
                    // The subject ends with 1 for a trial build and 2 for a full one.
                    string subject = string.Format("{0} v.{1}.{2}.{3}.{4}", mUtils.Res.ByName("PRGNAME"), mVersion.v1,mVersion.v2,mVersion.v3, mVersion.IsTrial ? "1" : "2");
                    var intent = new Intent(Intent.ActionSendto);
                    intent.SetType("message/rfc822");
                    intent.SetData(Android.Net.Uri.Parse("mailto:support@games.example"));
                    intent.PutExtra(Intent.ExtraSubject, subject);
                    intent.PutExtra(Intent.ExtraText, "");
                    // NewTask is needed because the activity is started from the application
                    // context, not from an activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    // ResolveActivity returns null when no installed app handles the intent.
                    // Checking first avoids the ActivityNotFoundException that StartActivity would
                    // throw.
                    if (intent.ResolveActivity(Card._Activity.PackageManager) != null)
                        {
                        Card._Activity.ApplicationContext.StartActivity(intent);
                        }
                    else
                        {
                        Toast.MakeText(Card._Activity, mUtils.Res.ByName("NOEMAIL"), ToastLength.Short).Show();
                        }
                    break;
                

                case 2:
                    string url = "http://www.games.example";
					var iii = new Intent(Intent.ActionView);
                    iii.SetData(Android.Net.Uri.Parse(url));
					iii.AddFlags(ActivityFlags.NewTask);

					// This is the same guard as in the email branch; with no browser installed, a
					// toast is shown instead.
					if (iii.ResolveActivity(Card._Activity.PackageManager) != null)
                        {
						Card._Activity.ApplicationContext.StartActivity(iii);	
                        }
                    else
                        {
                        Toast.MakeText(Card._Activity, mUtils.Res.ByName("NOWB"), ToastLength.Short).Show();
                        }
                break;
				}
			}

        }
    }
