/*
 * Frame-driven IDriver: each Update passes that frame's deltaTime to DriverLoop.
 */
using System;
using UnityEngine;

public class TimelineEventDriver : MonoBehaviour, IDriver {

  public Action<float> DriverLoop { get; set; }

  private void Update() {
    if(DriverLoop != null) {
      DriverLoop(Time.deltaTime);
    }
  }
}
