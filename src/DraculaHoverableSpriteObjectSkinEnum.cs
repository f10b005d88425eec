/// <summary>
/// Converts six hoverable sprite skin names to the nested Enum (values 0 to 5) by exact,
/// case-sensitive string comparison, and throws on anything else. registerInCore sends the same six
/// names to ni.Core under NAME, "HoverableSpriteObjectSkinEnum". All three lists share one order,
/// so a name's position equals its value.
/// </summary>
public static class DraculaHoverableSpriteObjectSkinEnum {
  public const string NAME = "HoverableSpriteObjectSkinEnum";

  public static DraculaHoverableSpriteObjectSkinEnum.Enum fromString(string value) {
    if (value == "correct_field") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.correct_field;
    }
    if (value == "fresco0") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.fresco0;
    }
    if (value == "incorrect_field") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.incorrect_field;
    }
    if (value == "no_active_section") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.no_active_section;
    }
    if (value == "statue0") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.statue0;
    }
    if (value == "upgrade0") {
      return DraculaHoverableSpriteObjectSkinEnum.Enum.upgrade0;
    }
    // Reached for null, empty or unlisted input, such as "Statue0" with a capital letter.
    throw new ni.exceptions.IllegalArgumentException("wrong enum value: " + value);
  }

  public enum Enum {
    correct_field = 0,
    fresco0 = 1,
    incorrect_field = 2,
    no_active_section = 3,
    statue0 = 4,
    upgrade0 = 5
  }

  public static void registerInCore() {
    ni.Core.registerEnumerationValue(NAME, "correct_field");
    ni.Core.registerEnumerationValue(NAME, "fresco0");
    ni.Core.registerEnumerationValue(NAME, "incorrect_field");
    ni.Core.registerEnumerationValue(NAME, "no_active_section");
    ni.Core.registerEnumerationValue(NAME, "statue0");
    ni.Core.registerEnumerationValue(NAME, "upgrade0");
  }
}
