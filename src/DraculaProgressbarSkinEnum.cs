/*
 * Maps a fixed set of progress-bar skin names to enum members and registers those same names with
 * the core under one enumeration name. fromString turns a name back into its member, and
 * registerInCore publishes every name, so the enum, the branches in fromString and the calls in
 * registerInCore must list the same strings.
 */
using System;
using UnityEngine;
using ni.exceptions;

public static class DraculaProgressbarSkinEnum  {
   /// <summary>
   /// Indices 0 to 4 each have a base skin and a matching "_bar" entry, followed by one shadow
   /// entry, for eleven members in all.
   /// </summary>
   public enum Enum
   {
  progressbar0,
  progressbar0_bar,
  progressbar1,
  progressbar1_bar,
  progressbar2,
  progressbar2_bar,
  progressbar3,
  progressbar3_bar,
  progressbar4,
  progressbar4_bar,
  Progress_bar_digit_shadow,
   }
   /// <summary>
   /// This is the key that registerInCore passes with every value, and it differs from the class
   /// name.
   /// </summary>
   public const string NAME = "ProgressbarSkinEnum";
   /// <summary>
   /// Matching uses string ==, which is exact and case-sensitive, so "progressbar0" succeeds but
   /// "Progressbar0" falls through to the exception.
   /// </summary>
   public static DraculaProgressbarSkinEnum.Enum fromString(string value) {

  if (value == "progressbar0") {
   return DraculaProgressbarSkinEnum.Enum.progressbar0;
  }
  if (value == "progressbar0_bar") {
   return DraculaProgressbarSkinEnum.Enum.progressbar0_bar;
  }
  if (value == "progressbar1") {
   return DraculaProgressbarSkinEnum.Enum.progressbar1;
  }
  if (value == "progressbar1_bar") {
   return DraculaProgressbarSkinEnum.Enum.progressbar1_bar;
  }
  if (value == "progressbar2") {
   return DraculaProgressbarSkinEnum.Enum.progressbar2;
  }
  if (value == "progressbar2_bar") {
   return DraculaProgressbarSkinEnum.Enum.progressbar2_bar;
  }
  if (value == "progressbar3") {
   return DraculaProgressbarSkinEnum.Enum.progressbar3;
  }
  if (value == "progressbar3_bar") {
   return DraculaProgressbarSkinEnum.Enum.progressbar3_bar;
  }
  if (value == "progressbar4") {
   return DraculaProgressbarSkinEnum.Enum.progressbar4;
  }
  if (value == "progressbar4_bar") {
   return DraculaProgressbarSkinEnum.Enum.progressbar4_bar;
  }
  if (value == "Progress_bar_digit_shadow") {
   return DraculaProgressbarSkinEnum.Enum.Progress_bar_digit_shadow;
  }

  // A null argument also ends up here, because null never equals a literal, and the message then
  // ends right after "wrong enum value: ".
  throw new IllegalArgumentException("wrong enum value: " + value);

  }
   /// <summary>
   /// Values are registered in enum declaration order, so a new enum member needs a line here as
   /// well as a branch in fromString.
   /// </summary>
   public static void registerInCore() {
   
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar0");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar0_bar");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar1");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar1_bar");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar2");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar2_bar");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar3");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar3_bar");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar4");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "progressbar4_bar");
  
   ni.Core.registerEnumerationValue(DraculaProgressbarSkinEnum.NAME, "Progress_bar_digit_shadow");
   }
}
