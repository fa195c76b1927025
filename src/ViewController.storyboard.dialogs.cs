using Foundation;
using AppKit;
using WhatBot.Data;

namespace WhatBot
{
    partial class ViewController
    {
    }
}
