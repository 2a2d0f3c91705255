/*
 * Shows an underlined blue Arial span that, when tapped, opens its Url through the platform
 * launcher.
 */
using Xamarin.Forms; 

namespace TorraTor.Pages 
{ 
  public class HyperlinkSpan : Span 
  { 
    public string Url { get; set; } 

    public HyperlinkSpan() 
    { 
      TextDecorations = TextDecorations.Underline; 
      TextColor = Color.Blue; 
      FontFamily = "Arial"; 

      GestureRecognizers.Add(new TapGestureRecognizer 
      { 
        Command = new Command(async () => 
        { 
          // Url is read at tap time, so it can be set after construction.
          await Xamarin.Essentials.Launcher.OpenAsync(Url); 
        }) 
      }); 
    } 
  } 
}
