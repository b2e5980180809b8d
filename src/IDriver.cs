using System;

/// <summary>
/// A tick source: DriverLoop is called with the elapsed seconds.
/// </summary>
public interface IDriver
{
    Action<float> DriverLoop { get; set; }
}
