// Stand-in for the analytics plugin: nothing is sent; each screen the game logs is printed.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Console.WriteLine("Analytics: screen " + title);
    }
}
