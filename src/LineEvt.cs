/*
 * Holds one timed callback: Update calls callBack(para) the first time passedTime reaches keyTime,
 * and then stays silent until Reset clears the flag.
 */
using System;
using UnityEngine;

public class LineEvt {

  float keyTime;
  int para;
  Action<int> callBack;
  bool isInvoke = false;

  public LineEvt(float keyTime, int para, Action<int> callBack) {
    this.keyTime = keyTime;
    this.para = para;
    this.callBack = callBack;
  }

  public void Update(float passedTime) {
    if(!isInvoke) {
      if(passedTime >= keyTime) {
        isInvoke = true;
        callBack(para);
      }
    }
  }

  internal void Reset() {
    isInvoke = false;
  }
}
