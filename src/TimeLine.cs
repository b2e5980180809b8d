/*
 * Runs one-shot callbacks at offsets from a start time. AddEvt wraps each callback in a LineEvt
 * and chains its Update and Reset. Start hooks Update onto the shared static Driver, creating a
 * persistent TimelineEventDriver if none exists, then zeroes the clock and re-arms every event.
 * Each tick fires the events that are due and unhooks once endTime is passed.
 */
using System;
using UnityEngine;
using System.Linq;

//时间线
//向时间线中添加事件
public class TimeLine {

  public static IDriver Driver;
  bool isStart = false;
  Action<float> lineLoop;
  Action Reset;

  float passedTime;
  float endTime;

  public void AddEvt(float keyTime, int para, Action<int> callBack) {
    var evt = new LineEvt(keyTime, para, callBack);
    lineLoop += evt.Update;
    Reset += evt.Reset;
  }

  public void Start(float endTime) {
    if(Driver == null) {
      var driverGO = new GameObject("TimeLineDriver");
      GameObject.DontDestroyOnLoad(driverGO);
      Driver = driverGO.AddComponent<TimelineEventDriver>();
    }

    // Delegate equality compares target and method, so this timeline is never hooked twice.
    if(Driver.DriverLoop == null || Driver.DriverLoop.GetInvocationList().Contains(new Action<float>(Update)) == false) {
      Driver.DriverLoop += Update;
    }

    isStart = true;
    passedTime = 0;
    this.endTime = endTime;
    if(Reset != null) { Reset(); }
  }

  public void Pause() {
    isStart = false;
  }

  public void Resume() {
    isStart = true;
  }

  public  void Stop() {
    Driver.DriverLoop -= Update;
  }

  public  void Update(float t) {
    if(isStart == false) { return; }
    passedTime += t;
    if(lineLoop != null) { lineLoop(passedTime); }
    if(passedTime > endTime) {
      Stop();
      Debug.Log("UI:时间线自动停止");
    }
  }
}
