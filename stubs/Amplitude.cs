// Stand-in for the Amplitude analytics SDK (a service, not rebuilt): keeps logging and the key given
// to init, and prints that key.
using System;

/// <summary>
/// The analytics client.
/// </summary>
public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public bool logging;

    public string GetApiKey { get; private set; }

    public void init(string apiKey)
    {
        GetApiKey = apiKey;
        Console.WriteLine($"Amplitude: init {apiKey}");
    }
}
