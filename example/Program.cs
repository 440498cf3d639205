using System;

/// <summary>
/// The start: Unity's part played by the host. TIME_URL points SdkCtrl at the time server
/// (default http://127.0.0.1:8080/time.cgi). Commands come on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string timeUrl = Environment.GetEnvironmentVariable("TIME_URL");
        Host.Start(string.IsNullOrEmpty(timeUrl) ? Host.DefaultTimeUrl : timeUrl);
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line))
        {
        }
    }
}
