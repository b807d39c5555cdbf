/// <summary>
/// An integer value with a comparison rule against a threshold; IsActive reports whether the
/// current value meets the rule, and Reset returns it to its starting value.
/// </summary>
public class Property {
  public string name;
  public int value;
  public ActivationRule activationRule;
  public int activationValue;
  public int initialValue;

  public enum ActivationRule { ACTIVE_IF_GREATER_THAN, ACTIVE_IF_LESS_THAN, ACTIVE_IF_EQUALS_TO }

  /// <summary>
  /// initialValue, 0 when omitted, is both the starting value and the value Reset restores.
  /// </summary>
  public Property(string name, ActivationRule activationRule, int activationValue, int initialValue = 0) {
    this.name = name;
    this.activationRule = activationRule;
    this.activationValue = activationValue;
    this.initialValue = initialValue;

    value = initialValue;
  }

  /// <summary>
  /// Comparisons are strict: with ACTIVE_IF_GREATER_THAN and activationValue 10, a value of 10 is
  /// inactive and 11 is active. A rule outside the three cases leaves the result false.
  /// </summary>
  public bool IsActive() {
    bool isActive = false;

    switch (activationRule) {
      case ActivationRule.ACTIVE_IF_GREATER_THAN:
        isActive = value > activationValue;
        break;
      case ActivationRule.ACTIVE_IF_LESS_THAN:
        isActive = value < activationValue;
        break;
      case ActivationRule.ACTIVE_IF_EQUALS_TO:
        isActive = value == activationValue;
        break;
    }

    return isActive;
  }

  public void Reset() {
    value = initialValue;
  }
}
