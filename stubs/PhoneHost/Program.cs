// Stand-in for the phone: starts TheClicker as the phone does (creates its App, which shows its
// first page), then reads commands from standard input, one a line, until the input ends:
//   tap NAME         taps the named button of the page on top
//   type NAME TEXT   sets the named text box's text to the rest of the line
//   appbar N         taps the page's app bar button N (0 first)
//   back             returns to the page before (on the first page, closes the app)
// After each command it prints the page on top. Message boxes and pickers ask on the next lines.
using System;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using TheClicker;
using WindowsPhone;

Phone.Run(() => new App());
Print();
string line;
while ((line = Phone.In.ReadLine()) != null)
{
    string[] words = line.Split(' ', 3);
    var page = (PhoneApplicationPage)App.RootFrame.Content;
    try
    {
        switch (words[0])
        {
            case "tap":
                Phone.Run(((Button)page.FindName(words[1])).Tap);
                break;
            case "type":
                ((TextBox)page.FindName(words[1])).Text = words.Length > 2 ? words[2] : "";
                break;
            case "appbar":
                Phone.Run(page.ApplicationBar.Buttons[int.Parse(words[1])].Tap);
                break;
            case "back" when !App.RootFrame.CanGoBack:
                return;
            case "back":
                Phone.Run(App.RootFrame.GoBack);
                break;
            default:
                Console.WriteLine("commands: tap NAME, type NAME TEXT, appbar N, back");
                continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
        continue;
    }
    Print();
}

static void Print()
{
    var page = (PhoneApplicationPage)App.RootFrame.Content;
    Console.WriteLine("== " + page.GetType().Name);
    foreach (var element in page.Elements())
    {
        string text = element is Button button ? button.Content?.ToString() ?? ""
            : element is TextBox textBox ? textBox.Text
            : (element as TextBlock)?.Text;
        if (element.Name != null && text != null)
        {
            Console.WriteLine("  " + element.GetType().Name + " " + element.Name + ": " + text.Replace("\n", "\n    "));
        }
    }
    for (int i = 0; page.ApplicationBar != null && i < page.ApplicationBar.Buttons.Count; i++)
    {
        Console.WriteLine("  appbar " + i + ": " + page.ApplicationBar.Buttons[i].Text);
    }
}
