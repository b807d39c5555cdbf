using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide event bus. Handlers run in the order they subscribed, for the exact runtime type of
/// the emitted event. A dispatch works on a snapshot, so handlers may add, remove or emit.
/// </summary>
public class Events
{
  private static Events _instance;

  private readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();
  private readonly Dictionary<Type, Action<GameEvent>> _dispatchers = new Dictionary<Type, Action<GameEvent>>();

  public static Events instance
  {
    get {
      if (_instance == null) {
        _instance = new Events();
      }
      return _instance;
    }
  }

  public void AddListener<T>(Action<T> handler) where T : GameEvent
  {
    Delegate handlers;
    _handlers.TryGetValue(typeof(T), out handlers);
    _handlers[typeof(T)] = Delegate.Combine(handlers, handler);

    if (!_dispatchers.ContainsKey(typeof(T))) {
      _dispatchers[typeof(T)] = e => {
        var current = (Action<T>)_handlers[typeof(T)];
        if (current != null) {
          current((T)e);
        }
      };
    }
  }

  public void RemoveListener<T>(Action<T> handler) where T : GameEvent
  {
    Delegate handlers;
    if (_handlers.TryGetValue(typeof(T), out handlers)) {
      _handlers[typeof(T)] = Delegate.Remove(handlers, handler);
    }
  }

  public void Emit(GameEvent e)
  {
    Action<GameEvent> dispatch;
    if (_dispatchers.TryGetValue(e.GetType(), out dispatch)) {
      dispatch(e);
    }
  }
}
