// Stand-in for the app store's rating prompt: showing it prints a line.
using System;

namespace PaperPlaneTools
{
    public class RateBox
    {
        private static RateBox _instance;

        public static RateBox Instance
        {
            get { return _instance ?? (_instance = new RateBox()); }
        }

        public RateBoxStatistics Statistics { get; } = new RateBoxStatistics();

        public RateBoxConditions Conditions { get; } = new RateBoxConditions();

        /// <summary>
        /// Prints every time and ignores Conditions. The plug-in's Show opens its prompt only when
        /// the conditions are met.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("Rating prompt shown");
        }

        public class RateBoxStatistics
        {
            public int CustomEventCount;
        }

        public class RateBoxConditions
        {
            public int MinCustomEventsCount;
        }
    }
}
