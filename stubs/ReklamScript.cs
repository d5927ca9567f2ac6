// Stand-in for the game's ad service: it shows no ad, it only records and prints that a banner was asked for.
using System;

public static class ReklamScript
{
    public static int bannersAsked;

    public static void BannerGoster()
    {
        bannersAsked++;
        Console.WriteLine("  ad banner asked for");
    }
}
