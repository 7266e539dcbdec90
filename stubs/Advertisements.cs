// Stand-in for the Unity Ads service: shows no advert, only prints that one was shown.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            Console.WriteLine("advert shown");
        }
    }
}
