/*
 * Static event handlers that drive one shared progress bar. Initialize sizes it from the sender's
 * item count, so the sender must be a Drawable. Step advances the bar and Finalize stops it, so
 * Initialize must come first.
 */
using System;

namespace ZWLibrary
    {
        public class ProgressBar_EventHandler
        {

            static ProgressBar bar;
            public static void Initialize(object sender, EventArgs args)
            {
                var model = sender as Drawable;
                bar = new ProgressBar("", model.ItemsCount());
            }

            public static void Step(object sender, EventArgs args)
            {
                bar.Step();
            }

            public static void Finalize(object sender, EventArgs args)
            {
                bar.Stop();
            }
        }
    }
