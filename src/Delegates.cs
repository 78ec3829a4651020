/*
 * Declares callback signatures for drop-down, link and settings events, plus a displayable GUI
 * element contract.
 */
using UnityEngine;

public delegate void DropDownListEvent(int id, int state);

public delegate void LinkOnClick(string url);
public delegate bool MenuForSettingsChangeEvent(int settingID, int settingsState);

public interface CustomGUIElement
{
  void Display();
  Rect GetRect();
}
