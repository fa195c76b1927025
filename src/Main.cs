/*
 * Initializes AppKit first, then hands control to the application's event loop.
 */
using AppKit;

namespace WhatBot
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
