/*
 * Supplies ordering, equality and hashing for the mouse-event key union and the mouse-event
 * record, plus three small F# function objects that apply a captured event and context to handler
 * sources. Union comparisons branch on the case of the left operand and cast the right one to that
 * same case. They then compare fields lexicographically, type field first, with a shared helper
 * for buttons and modifier flags. Record comparisons order by vertical location, wheel delta and
 * event kind before the same button-and-modifier tail. Hashes fold the fields compared for
 * equality into an int with a shift-and-add step, so equal values hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;

namespace App.MouseEvents
{
  /// <summary>
  /// Holds only static helpers and nested function classes; the only stored state is the fields
  /// captured in each function-object instance.
  /// </summary>
  static class MouseEventComparison
  {
    /// <summary>
    /// Maps a cursor to its case index by echoing the Tag for tags 1 through 27. Tag 0 breaks out
    /// of the switch, and any other tag matches no case; both reach the final return of 0. For
    /// example Tag 9 returns 9, while Tag 0 or Tag 40 returns 0.
    /// </summary>
    internal static int GetCursorIndex(Cursor _this, Unit unitVar)
    {
      int index=0;
      switch (_this.Tag)
      {
      case 0:
        {
          break;
        }
      case 1:
        {
          index=1;
          return index;
        }
      case 2:
        {
          index=2;
          return index;
        }
      case 3:
        {
          index=3;
          return index;
        }
      case 4:
        {
          index=4;
          return index;
        }
      case 5:
        {
          index=5;
          return index;
        }
      case 6:
        {
          index=6;
          return index;
        }
      case 7:
        {
          index=7;
          return index;
        }
      case 8:
        {
          index=8;
          return index;
        }
      case 9:
        {
          index=9;
          return index;
        }
      case 10:
        {
          index=10;
          return index;
        }
      case 11:
        {
          index=11;
          return index;
        }
      case 12:
        {
          index=12;
          return index;
        }
      case 13:
        {
          index=13;
          return index;
        }
      case 14:
        {
          index=14;
          return index;
        }
      case 15:
        {
          index=15;
          return index;
        }
      case 16:
        {
          index=16;
          return index;
        }
      case 17:
        {
          index=17;
          return index;
        }
      case 18:
        {
          index=18;
          return index;
        }
      case 19:
        {
          index=19;
          return index;
        }
      case 20:
        {
          index=20;
          return index;
        }
      case 21:
        {
          index=21;
          return index;
        }
      case 22:
        {
          index=22;
          return index;
        }
      case 23:
        {
          index=23;
          return index;
        }
      case 24:
        {
          index=24;
          return index;
        }
      case 25:
        {
          index=25;
          return index;
        }
      case 26:
        {
          index=26;
          return index;
        }
      case 27:
        {
          index=27;
          return index;
        }
      }
      // Reached for tag 0 and for any tag outside 0..27.
      index=0;
      return index;
    }
    /// <summary>
    /// Tie-break for two MEKey values whose type field already matched: orders by buttons (item2),
    /// then the boolean fields item3, item4 and item5 in that order, returning at the first nonzero
    /// result. Booleans map to 0 and 1 so false sorts before true; item3 false against true gives
    /// -1 without looking at item4 or item5.
    /// </summary>
    internal static int CompareMEKeys(MouseEventKey.MEKey thisCast, MouseEventKey.MEKey objCast, Unit unitVar)
    {
      int buttonsResult;
      IComparer comparer=LanguagePrimitives.GenericComparer;
      MouseButtons thisButtons=thisCast.item2;
      MouseButtons objButtons=objCast.item2;
      // The nested ternary yields exactly -1, 0 or 1, never a raw difference, so the sign tests
      // below see only those three values.
      buttonsResult=thisButtons<objButtons?-1:thisButtons>objButtons?1:0;
      if(buttonsResult<0)
      {
        return buttonsResult;
      }
      else if(buttonsResult>0)
      {
        return buttonsResult;
      }
      else
      {
        comparer=LanguagePrimitives.GenericComparer;
        int firstFlagResult;
        bool thisFlag=thisCast.item3;
        bool objFlag=objCast.item3;
        // Each boolean becomes 0 or 1 before the ternary so the comparison is numeric; equal flags
        // yield 0 and pass control to the next field.
        firstFlagResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
        if(firstFlagResult<0)
        {
          return firstFlagResult;
        }
        else if(firstFlagResult>0)
        {
          return firstFlagResult;
        }
        else
        {
          comparer=LanguagePrimitives.GenericComparer;
          thisFlag=thisCast.item4;
          objFlag=objCast.item4;
          int secondFlagResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          if(secondFlagResult<0)
          {
            return secondFlagResult;
          }
          else if(secondFlagResult>0)
          {
            return secondFlagResult;
          }
          else
          {
            comparer=LanguagePrimitives.GenericComparer;
            thisFlag=thisCast.item5;
            objFlag=objCast.item5;
            // The last flag decides; when buttons and all three flags match the result is 0.
            return (thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          }
        }
      }
    }
    /// <summary>
    /// Orders two keys of the same union case. The case of _this selects the branch and obj is cast
    /// to that case without a check, so keys of different cases throw InvalidCastException; callers
    /// must ensure both share a case.
    /// </summary>
    internal static int CompareMouseEventKeys(MouseEventKey _this, MouseEventKey obj, Unit unitVar)
    {
      // NoKeysMEKey is checked before NoBtnKeysMEKey; anything that is not an MEKey and matches
      // neither case still falls through to the MEKey cast below.
      if(!((object)_this is MouseEventKey.MEKey))
      {
        if((object)_this is MouseEventKey.NoKeysMEKey)
        {
          MouseEventKey.NoKeysMEKey thisNoKeys=(MouseEventKey.NoKeysMEKey)(object)_this;MouseEventKey.NoKeysMEKey objNoKeys=(MouseEventKey.NoKeysMEKey)(object)obj;IComparer noKeysComparer=LanguagePrimitives.GenericComparer;
          // NoKeysMEKey orders by event type (item1) first, then by buttons (item2).
          MouseEventType thisNoKeysType=thisNoKeys.item1;MouseEventType objNoKeysType=objNoKeys.item1;int noKeysResult=thisNoKeysType<objNoKeysType?-1:thisNoKeysType>objNoKeysType?1:0;
          if(noKeysResult<0)
          {
            return noKeysResult;
          }
          else if(noKeysResult>0)
          {
            return noKeysResult;
          }
          else
          {
            noKeysComparer=LanguagePrimitives.GenericComparer;MouseButtons thisButtons=thisNoKeys.item2;MouseButtons objButtons=objNoKeys.item2;return thisButtons<objButtons?-1:thisButtons>objButtons?1:0;
          }
        }
        if((object)_this is MouseEventKey.NoBtnKeysMEKey)
        {
          // NoBtnKeysMEKey carries only an event type, which alone decides the order.
          MouseEventKey.NoBtnKeysMEKey thisNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)_this;MouseEventKey.NoBtnKeysMEKey objNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)obj;IComparer noBtnComparer=LanguagePrimitives.GenericComparer;MouseEventType thisNoBtnType=thisNoBtn.item;MouseEventType objNoBtnType=objNoBtn.item;return thisNoBtnType<objNoBtnType?-1:thisNoBtnType>objNoBtnType?1:0;
        }
      }
      MouseEventKey.MEKey thisKey=(MouseEventKey.MEKey)(object)_this;MouseEventKey.MEKey objKey=(MouseEventKey.MEKey)(object)obj;IComparer comparer=LanguagePrimitives.GenericComparer;
      // MEKey orders by event type first; only on a tie does CompareMEKeys look at buttons and the
      // flags.
      MouseEventType thisType=thisKey.item1;MouseEventType objType=objKey.item1;int result=thisType<objType?-1:thisType>objType?1:0;
      if(result<0)
      {
        return result;
      }
      else if(result>0)
      {
        return result;
      }
      else
      {
        return CompareMEKeys(thisKey,objKey,null);
      }
    }
    /// <summary>
    /// Same lexicographic order as CompareMEKeys, buttons then item3, item4 and item5 with false
    /// before true, but with no comparer object, so the two helpers must change together if the
    /// field order changes. Example: equal buttons and item3, item4 true against false returns 1.
    /// </summary>
    internal static int CompareMEKeyFields(MouseEventKey.MEKey thisCastu, MouseEventKey.MEKey thatCastu, Unit unitVar)
    {
      int buttonsResult;
      MouseButtons thisButtons=thisCastu.item2;MouseButtons thatButtons=thatCastu.item2;buttonsResult=thisButtons<thatButtons?-1:thisButtons>thatButtons?1:0;
      if(buttonsResult<0)
      {
        return buttonsResult;
      }
      else if(buttonsResult>0)
      {
        return buttonsResult;
      }
      else
      {
        int firstFlagResult;
        bool thisFlag=thisCastu.item3;bool thatFlag=thatCastu.item3;firstFlagResult=(thisFlag?1:0)<(thatFlag?1:0)?-1:(thisFlag?1:0)>(thatFlag?1:0)?1:0;
        if(firstFlagResult<0)
        {
          return firstFlagResult;
        }
        else if(firstFlagResult>0)
        {
          return firstFlagResult;
        }
        else
        {
          thisFlag=thisCastu.item4;thatFlag=thatCastu.item4;int secondFlagResult=(thisFlag?1:0)<(thatFlag?1:0)?-1:(thisFlag?1:0)>(thatFlag?1:0)?1:0;
          if(secondFlagResult<0)
          {
            return secondFlagResult;
          }
          else if(secondFlagResult>0)
          {
            return secondFlagResult;
          }
          else
          {
            thisFlag=thisCastu.item5;thatFlag=thatCastu.item5;return (thisFlag?1:0)<(thatFlag?1:0)?-1:(thisFlag?1:0)>(thatFlag?1:0)?1:0;
          }
        }
      }
    }
    /// <summary>
    /// Mirrors CompareMouseEventKeys case by case and delegates the MEKey tie to
    /// CompareMEKeyFields; the same precondition holds, since objCast is cast to the case of _this
    /// unchecked.
    /// </summary>
    internal static int CompareMouseEventKeyFields(MouseEventKey _this, MouseEventKey objCast, Unit unitVar)
    {
      if(!((object)_this is MouseEventKey.MEKey))
      {
        if((object)_this is MouseEventKey.NoKeysMEKey)
        {
          MouseEventKey.NoKeysMEKey thisNoKeys=(MouseEventKey.NoKeysMEKey)(object)_this;MouseEventKey.NoKeysMEKey objNoKeys=(MouseEventKey.NoKeysMEKey)(object)objCast;MouseEventType thisNoKeysType=thisNoKeys.item1;MouseEventType objNoKeysType=objNoKeys.item1;int noKeysResult=thisNoKeysType<objNoKeysType?-1:thisNoKeysType>objNoKeysType?1:0;
          if(noKeysResult<0)
          {
            return noKeysResult;
          }
          else if(noKeysResult>0)
          {
            return noKeysResult;
          }
          else
          {
            MouseButtons thisButtons=thisNoKeys.item2;MouseButtons objButtons=objNoKeys.item2;return thisButtons<objButtons?-1:thisButtons>objButtons?1:0;
          }
        }
        if((object)_this is MouseEventKey.NoBtnKeysMEKey)
        {
          MouseEventKey.NoBtnKeysMEKey thisNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)_this;MouseEventKey.NoBtnKeysMEKey objNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)objCast;MouseEventType thisNoBtnType=thisNoBtn.item;MouseEventType objNoBtnType=objNoBtn.item;return thisNoBtnType<objNoBtnType?-1:thisNoBtnType>objNoBtnType?1:0;
        }
      }
      MouseEventKey.MEKey thisKey=(MouseEventKey.MEKey)(object)_this;MouseEventKey.MEKey objKey=(MouseEventKey.MEKey)(object)objCast;MouseEventType thisType=thisKey.item1;MouseEventType objType=objKey.item1;int result=thisType<objType?-1:thisType>objType?1:0;
      if(result<0)
      {
        return result;
      }
      else if(result>0)
      {
        return result;
      }
      else
      {
        return CompareMEKeyFields(thisKey,objKey,null);
      }
    }
    /// <summary>
    /// Seeds the hash with a per-case constant (MEKey 0, NoKeysMEKey 1, NoBtnKeysMEKey 2) and folds
    /// each field as hash = C + field + (hash&lt;&lt;6) + (hash&gt;&gt;2), with C the constant
    /// -1640531527. The seed keeps cases apart when their field hashes coincide. Each case folds
    /// exactly the fields MouseEventKeysEqual compares, so equal keys hash equally.
    /// </summary>
    internal static int GetMouseEventKeyHash(MouseEventKey _this, Unit unitVar)
    {
      int hash=0;
      if(!((object)_this is MouseEventKey.MEKey))
      {
        if((object)_this is MouseEventKey.NoKeysMEKey)
        {
          MouseEventKey.NoKeysMEKey noKeys=(MouseEventKey.NoKeysMEKey)(object)_this;
          hash=1;
          // Buttons are folded before the event type; the fold is order-sensitive, so swapping
          // these two steps changes every hash produced for this case.
          hash=-1640531527+(noKeys.item2.GetHashCode()+((hash<<6)+(hash>>2)));
          hash=-1640531527+(noKeys.item1.GetHashCode()+((hash<<6)+(hash>>2)));
          return hash;
        }
        if((object)_this is MouseEventKey.NoBtnKeysMEKey)
        {
          MouseEventKey.NoBtnKeysMEKey noBtn=(MouseEventKey.NoBtnKeysMEKey)(object)_this;
          hash=2;
          // Worked step: with seed 2 the shift terms add (2<<6)+(2>>2) = 128 + 0, giving C + 128 +
          // the type's hash code.
          hash=-1640531527+(noBtn.item.GetHashCode()+((hash<<6)+(hash>>2)));
          return hash;
        }
      }
      MouseEventKey.MEKey key=(MouseEventKey.MEKey)(object)_this;
      hash=0;
      // Fields are folded from item5 back to item1, each boolean as 0 or 1. Starting from 0 with
      // item5 true, the first step yields C + 1. The sums can leave the int range; in an unchecked
      // context they wrap instead of throwing.
      hash=-1640531527+((key.item5?1:0)+((hash<<6)+(hash>>2)));
      hash=-1640531527+((key.item4?1:0)+((hash<<6)+(hash>>2)));
      hash=-1640531527+((key.item3?1:0)+((hash<<6)+(hash>>2)));
      hash=-1640531527+(key.item2.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(key.item1.GetHashCode()+((hash<<6)+(hash>>2)));
      return hash;
    }
    /// <summary>
    /// Tests equality over the same fields the hash reads, stopping at the first mismatch. Like the
    /// comparers, it casts that to the case of _this without checking, so keys of different cases
    /// throw rather than return false; MouseEventKeyValuesEqual handles mixed cases.
    /// </summary>
    internal static bool MouseEventKeysEqual(MouseEventKey _this, MouseEventKey that, Unit unitVar)
    {
      if(!((object)_this is MouseEventKey.MEKey))
      {
        if((object)_this is MouseEventKey.NoKeysMEKey)
        {
          MouseEventKey.NoKeysMEKey thisNoKeys=(MouseEventKey.NoKeysMEKey)(object)_this;MouseEventKey.NoKeysMEKey thatNoKeys=(MouseEventKey.NoKeysMEKey)(object)that;
          // NoKeysMEKey keys are equal when both event type and buttons match.
          if(thisNoKeys.item1==thatNoKeys.item1)
          {
            return thisNoKeys.item2==thatNoKeys.item2;
          }
          return false;
        }
        if((object)_this is MouseEventKey.NoBtnKeysMEKey)
        {
          MouseEventKey.NoBtnKeysMEKey thisNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)_this;MouseEventKey.NoBtnKeysMEKey thatNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)that;
          return thisNoBtn.item==thatNoBtn.item;
        }
      }
      MouseEventKey.MEKey thisKey=(MouseEventKey.MEKey)(object)_this;MouseEventKey.MEKey thatKey=(MouseEventKey.MEKey)(object)that;
      // MEKey keys require all five fields to match, tested from item1 to item5.
      if(thisKey.item1==thatKey.item1)
      {
        if(thisKey.item2==thatKey.item2)
        {
          if(thisKey.item3==thatKey.item3)
          {
            if(thisKey.item4==thatKey.item4)
            {
              return thisKey.item5==thatKey.item5;
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    /// <summary>
    /// Equality that tolerates keys of different cases. Each side is first reduced to a tag
    /// (NoBtnKeysMEKey 2, NoKeysMEKey 1, anything else 0), and differing tags return false, so the
    /// casts below run only on matching cases. Example: a NoKeysMEKey against an MEKey gets tags 1
    /// and 0 and returns false without casting.
    /// </summary>
    internal static bool MouseEventKeyValuesEqual(MouseEventKey _this, MouseEventKey obj, Unit unitVar)
    {
      int thisTag;
      if((object)_this is MouseEventKey.NoBtnKeysMEKey)
      {
        thisTag=2;
      }
      else
      {
        if((object)_this is MouseEventKey.NoKeysMEKey)
        {
          thisTag=1;
        }
        else
        {
          thisTag=0;
        }
        
      }
      
      int objTag;
      if((object)obj is MouseEventKey.NoBtnKeysMEKey)
      {
        objTag=2;
      }
      else
      {
        if((object)obj is MouseEventKey.NoKeysMEKey)
        {
          objTag=1;
        }
        else
        {
          objTag=0;
        }
        
      }
      
      // Past this check both sides share a case, so the unchecked casts below cannot fail on a
      // case mismatch.
      if(thisTag==objTag)
      {
        if(!((object)_this is MouseEventKey.MEKey))
        {
          if((object)_this is MouseEventKey.NoKeysMEKey)
          {
            MouseEventKey.NoKeysMEKey thisNoKeys=(MouseEventKey.NoKeysMEKey)(object)_this;MouseEventKey.NoKeysMEKey objNoKeys=(MouseEventKey.NoKeysMEKey)(object)obj;
            if(thisNoKeys.item1==objNoKeys.item1)
            {
              return thisNoKeys.item2==objNoKeys.item2;
            }
            return false;
          }
          if((object)_this is MouseEventKey.NoBtnKeysMEKey)
          {
            MouseEventKey.NoBtnKeysMEKey thisNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)_this;MouseEventKey.NoBtnKeysMEKey objNoBtn=(MouseEventKey.NoBtnKeysMEKey)(object)obj;
            return thisNoBtn.item==objNoBtn.item;
          }
        }
        // Same field-by-field test as MouseEventKeysEqual for the MEKey case.
        MouseEventKey.MEKey thisKey=(MouseEventKey.MEKey)(object)_this;MouseEventKey.MEKey objKey=(MouseEventKey.MEKey)(object)obj;
        if(thisKey.item1==objKey.item1)
        {
          if(thisKey.item2==objKey.item2)
          {
            if(thisKey.item3==objKey.item3)
            {
              if(thisKey.item4==objKey.item4)
              {
                return thisKey.item5==objKey.item5;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    /// <summary>
    /// Tail comparison shared by event ordering: pressed buttons first, then Alt, Control and
    /// Shift, each flag as 0 or 1 so an unpressed modifier sorts before a pressed one. With equal
    /// buttons, where only the left event has Alt pressed, the result is 1.
    /// </summary>
    internal static int CompareMouseEventFlags(MouseEvent _this, MouseEvent obj, Unit unitVar)
    {
      int buttonsResult;
      IComparer comparer=LanguagePrimitives.GenericComparer;
      MouseButtons thisButtons=_this.PressedButtons;MouseButtons objButtons=obj.PressedButtons;
      buttonsResult=thisButtons<objButtons?-1:thisButtons>objButtons?1:0;
      if(buttonsResult<0)
      {
        return buttonsResult;
      }
      else if(buttonsResult>0)
      {
        return buttonsResult;
      }
      else
      {
        comparer=LanguagePrimitives.GenericComparer;
        int altResult;
        bool thisFlag=_this.AltPressed;bool objFlag=obj.AltPressed;
        altResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
        if(altResult<0)
        {
          return altResult;
        }
        else if(altResult>0)
        {
          return altResult;
        }
        else
        {
          comparer=LanguagePrimitives.GenericComparer;
          thisFlag=_this.ControlPressed;objFlag=obj.ControlPressed;int controlResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          if(controlResult<0)
          {
            return controlResult;
          }
          else if(controlResult>0)
          {
            return controlResult;
          }
          else
          {
            comparer=LanguagePrimitives.GenericComparer;
            thisFlag=_this.ShiftPressed;objFlag=obj.ShiftPressed;return (thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          }
        }
      }
    }
    /// <summary>
    /// Orders events by LocationY, then WheelDelta, then EventKind, and hands any remaining tie to
    /// CompareMouseEventFlags. Each stage returns at its first nonzero result, so a lower Y sorts
    /// first whatever the later fields hold.
    /// </summary>
    internal static int CompareMouseEvents(MouseEvent _this, MouseEvent obj, Unit unitVar)
    {
      int locationResult;
      IComparer comparer=LanguagePrimitives.GenericComparer;double thisY=_this.LocationY;double objY=obj.LocationY;
      // The three tests settle every ordinary double; only when at least one Y is NaN are all
      // three false, and the result is then left to the F# generic comparer.
      locationResult=thisY<objY?-1:thisY>objY?1:thisY==objY?0:LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer,thisY,objY);
      if(locationResult<0)
      {
        return locationResult;
      }
      else if(locationResult>0)
      {
        return locationResult;
      }
      else
      {
        comparer=LanguagePrimitives.GenericComparer;
        int wheelResult;
        int thisWheel=_this.WheelDelta;int objWheel=obj.WheelDelta;wheelResult=thisWheel<objWheel?-1:thisWheel>objWheel?1:0;
        if(wheelResult<0)
        {
          return wheelResult;
        }
        else if(wheelResult>0)
        {
          return wheelResult;
        }
        else
        {
          // The event-kind result is stored in thisWheel; from here on that variable holds the
          // kind comparison, not a wheel comparison.
          comparer=LanguagePrimitives.GenericComparer;MouseEventType thisKind=_this.EventKind;MouseEventType objKind=obj.EventKind;thisWheel=thisKind<objKind?-1:thisKind>objKind?1:0;
          if(thisWheel<0)
          {
            return thisWheel;
          }
          else if(thisWheel>0)
          {
            return thisWheel;
          }
          else
          {
            return CompareMouseEventFlags(_this,obj,null);
          }
        }
      }
    }
    /// <summary>
    /// Same buttons-then-Alt-Control-Shift order as CompareMouseEventFlags, without a comparer
    /// object; it is the tail of CompareMouseEventsWith.
    /// </summary>
    internal static int CompareMouseEventState(MouseEvent _this, MouseEvent objTemp, Unit unitVar)
    {
      int buttonsResult;
      MouseButtons thisButtons=_this.PressedButtons;MouseButtons objButtons=objTemp.PressedButtons;
      buttonsResult=thisButtons<objButtons?-1:thisButtons>objButtons?1:0;
      if(buttonsResult<0)
      {
        return buttonsResult;
      }
      else if(buttonsResult>0)
      {
        return buttonsResult;
      }
      else
      {
        int altResult;
        bool thisFlag=_this.AltPressed;bool objFlag=objTemp.AltPressed;
        altResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
        if(altResult<0)
        {
          return altResult;
        }
        else if(altResult>0)
        {
          return altResult;
        }
        else
        {
          thisFlag=_this.ControlPressed;objFlag=objTemp.ControlPressed;int controlResult=(thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          if(controlResult<0)
          {
            return controlResult;
          }
          else if(controlResult>0)
          {
            return controlResult;
          }
          else
          {
            thisFlag=_this.ShiftPressed;objFlag=objTemp.ShiftPressed;return (thisFlag?1:0)<(objFlag?1:0)?-1:(thisFlag?1:0)>(objFlag?1:0)?1:0;
          }
        }
      }
    }
    /// <summary>
    /// Same ordering as CompareMouseEvents but takes the comparer from the caller, which matters
    /// only when a NaN location reaches the generic fallback. Example: Y values 1.0 and 2.0 return
    /// -1 at once; equal Y with wheel deltas 120 and -120 returns 1.
    /// </summary>
    internal static int CompareMouseEventsWith(IComparer comp, MouseEvent _this, MouseEvent objTemp, Unit unitVar)
    {
      int locationResult;
      double thisY=_this.LocationY;double objY=objTemp.LocationY;
      locationResult=thisY<objY?-1:thisY>objY?1:thisY==objY?0:LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp,thisY,objY);
      if(locationResult<0)
      {
        return locationResult;
      }
      else if(locationResult>0)
      {
        return locationResult;
      }
      else
      {
        int wheelResult;
        int thisWheel=_this.WheelDelta;int objWheel=objTemp.WheelDelta;wheelResult=thisWheel<objWheel?-1:thisWheel>objWheel?1:0;
        if(wheelResult<0)
        {
          return wheelResult;
        }
        else if(wheelResult>0)
        {
          return wheelResult;
        }
        else
        {
          MouseEventType thisKind=_this.EventKind;MouseEventType objKind=objTemp.EventKind;thisWheel=thisKind<objKind?-1:thisKind>objKind?1:0;
          if(thisWheel<0)
          {
            return thisWheel;
          }
          else if(thisWheel>0)
          {
            return thisWheel;
          }
          else
          {
            return CompareMouseEventState(_this,objTemp,null);
          }
        }
      }
    }
    /// <summary>
    /// Folds the event fields with the same step as the key hash, seeded with 0, in the order
    /// Shift, Control, Alt, buttons, kind, wheel, Y, X. The two doubles are hashed through the
    /// supplied comparer, so their contribution depends on it; the other fields use their own
    /// GetHashCode.
    /// </summary>
    internal static int GetMouseEventHash(IEqualityComparer comp, MouseEvent _this, Unit unitVar)
    {
      int hash=0;
      hash=-1640531527+(_this.ShiftPressed.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(_this.ControlPressed.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(_this.AltPressed.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(_this.PressedButtons.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(_this.EventKind.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(_this.WheelDelta.GetHashCode()+((hash<<6)+(hash>>2)));
      hash=-1640531527+(LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp,_this.LocationY)+((hash<<6)+(hash>>2)));
      hash=-1640531527+(LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp,_this.LocationX)+((hash<<6)+(hash>>2)));
      return hash;
    }
    /// <summary>
    /// Equality against an arbitrary object: a null or non-MouseEvent argument returns false,
    /// otherwise all eight fields are compared with plain ==. A NaN never equals itself under ==,
    /// so an event with a NaN location is unequal even to itself here.
    /// </summary>
    internal static bool MouseEventEquals(MouseEvent _this, object obj, Unit unitVar)
    {
      MouseEvent other=obj as MouseEvent;
      if(other!=null)
      {
        if(_this.LocationX==other.LocationX)
        {
          if(_this.LocationY==other.LocationY)
          {
            if(_this.WheelDelta==other.WheelDelta)
            {
              if(_this.EventKind==other.EventKind)
              {
                if(_this.PressedButtons==other.PressedButtons)
                {
                  if(_this.AltPressed==other.AltPressed)
                  {
                    if(_this.ControlPressed==other.ControlPressed)
                    {
                      return _this.ShiftPressed==other.ShiftPressed;
                    }
                    return false;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    /// <summary>
    /// Field-wise equality between two events that treats two NaN coordinates as equal, unlike
    /// MouseEventEquals, and otherwise tests the same fields in the same order.
    /// </summary>
    internal static bool MouseEventsEqual(MouseEvent _this, MouseEvent obj, Unit unitVar)
    {
      double thisValue=_this.LocationX;double objValue=obj.LocationX;bool bothNaNX;
      // thisValue != thisValue holds only for NaN, and !(objValue == objValue) likewise tests obj
      // for NaN, so bothNaNX is true only when both X values are NaN. Example: NaN and NaN give
      // true; NaN and 3.0 give false, and sameX then falls back to ==, which is false.
      if(thisValue!=thisValue)
      {
        bothNaNX=!(objValue==objValue);
      }
      else
      {
        bothNaNX=false;
      }
      
      bool sameX;
      if(bothNaNX)
      {
        sameX=true;
      }
      else
      {
        sameX=thisValue==objValue;
      }
      
      if(sameX)
      {
        // Y follows the same NaN rule before the integer, enum and flag fields are compared in
        // turn.
        thisValue=_this.LocationY;objValue=obj.LocationY;bool bothNaNY;
        if(thisValue!=thisValue)
        {
          bothNaNY=!(objValue==objValue);
        }
        else
        {
          bothNaNY=false;
        }
        
        bool sameY;
        if(bothNaNY)
        {
          sameY=true;
        }
        else
        {
          sameY=thisValue==objValue;
        }
        
        if(sameY)
        {
          if(_this.WheelDelta==obj.WheelDelta)
          {
            if(_this.EventKind==obj.EventKind)
            {
              if(_this.PressedButtons==obj.PressedButtons)
              {
                if(_this.AltPressed==obj.AltPressed)
                {
                  if(_this.ControlPressed==obj.ControlPressed)
                  {
                    return _this.ShiftPressed==obj.ShiftPressed;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    /// <summary>
    /// F# function object that captures a context and, given a handler source, tells that source to
    /// clear its match state for the context.
    /// </summary>
    internal class ClearMatchStateFunc: FSharpFunc<IMouseHandlerSource, Unit>
    {
      public MouseHandleContext ctx;
      internal ClearMatchStateFunc(MouseHandleContext ctx)
      {
        this.ctx=ctx;
      }
      public override Unit Invoke(IMouseHandlerSource src)
      {
        src.ClearMatchState(ctx);
        // F# represents unit as null, so null is the unit result.
        return null;
      }
    }
    /// <summary>
    /// F# function object capturing an event and context; applied to a source, it asks the source
    /// to match the event and yields Some of the source paired with the handled result, or None.
    /// </summary>
    internal class MatchMouseEventFunc: FSharpFunc<IMouseHandlerSource, FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>>>
    {
      public MouseEvent me;
      public MouseHandleContext ctx;
      internal MatchMouseEventFunc(MouseEvent me, MouseHandleContext ctx)
      {
        this.me=me;this.ctx=ctx;
      }
      public override FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>> Invoke(IMouseHandlerSource source)
      {
        // Only the MHRHandled case produces a value; every other result maps to None.
        MouseHandleResult result=source.Match(me,ctx);
        if((object)result is MouseHandleResult.MHRHandled)
        {
          MouseHandleResult.MHRHandled handled=(MouseHandleResult.MHRHandled)(object)result;
          Cursor cursor=handled.item;
          // A fresh MHRHandled is built around the same cursor, so the returned pair carries that
          // cursor but not the original result instance.
          return FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>>.Some(new Tuple<IMouseHandlerSource, MouseHandleResult>(source,MouseHandleResult.NewMHRHandled(cursor)));
        }
        // A null option is the F# representation of None.
        return null;
      }
    }
    /// <summary>
    /// F# function object that delivers the captured event and context to a handler; the handler's
    /// result is discarded and unit returned.
    /// </summary>
    internal class OnMouseEventFunc: FSharpFunc<IMouseHandler, Unit>
    {
      public MouseEvent me;
      public MouseHandleContext ctx;
      internal OnMouseEventFunc(MouseEvent me, MouseHandleContext ctx)
      {
        this.me=me;this.ctx=ctx;
      }
      public override Unit Invoke(IMouseHandler handler)
      {
        MouseHandleResult result=handler.OnMouseEvent(me,ctx);
        return null;
      }
    }
  }
}
