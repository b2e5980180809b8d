/*
 * Calls DriverLoop from a background thread about every 100 ms, always passing a fixed 0.1-second
 * step.
 */
using System;
using System.Threading;
using UnityEngine;

public class Driver : IDriver {

  public Driver() {
    var thread = new Thread(MainLoop);
    thread.IsBackground = true;
    thread.Start();
  }

  public Action<float> DriverLoop { get; set; }
  void MainLoop() {
    while(true) {
      Thread.Sleep(100);
      // The local copy keeps the null check and the call on the same delegate.
      var loop = DriverLoop;
      if(loop != null) {
        loop(0.1f);
      }
    }
  }
}
