using System;
using System.Collections;
using UnityEngine;

namespace Braridex
{
  public static class MonoBehaviourExtensions
  {
    /// <summary>
    /// Runs the action after delay seconds of scaled time. It is a coroutine of the receiver, so it
    /// is dropped when the receiver is deactivated or destroyed.
    /// </summary>
    public static void InvokeLater(this MonoBehaviour monoBehaviour, float delay, Action action)
    {
      monoBehaviour.StartCoroutine(_invokeLater(delay, action));
    }

    private static IEnumerator _invokeLater(float delay, Action action)
    {
      yield return new WaitForSeconds(delay);
      action();
    }
  }
}
