/*
 * Holds a list of settings, each drawn as a name label on the left and, on the right, either a
 * button that cycles through its state labels or a drop-down list, and stores their states in an
 * XML file. AddElement appends to parallel ArrayLists that share one index per element and
 * computes row rectangles from the container rectangle set beforehand; Display draws the rows on
 * every GUI pass. A change from a click or a drop-down goes first to the callback, which can
 * refuse it by returning false, and then into the state list and the id-to-state dictionary.
 * SaveSettings writes all states, while LoadSettings only refills the dictionary that
 * GetElementState reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class MenuForSettings : CustomGUIElement
{
    public enum SettingType
    {
        TOGGLE_BUTTON,
        DROPDOWN_LIST
    };

    private Rect containerRectangle;

    /// <summary>
    /// These lists and the ones below hold one entry per added element at the same index, so every
    /// add and clear has to touch all of them together.
    /// </summary>
    private ArrayList idList;
    private ArrayList namesList;

    private ArrayList namesRectList;
    private ArrayList elementRectList;
    private ArrayList elementTypeList;
    private ArrayList elementStateList;
    /// <summary>
    /// For each element, the array of state labels; the element's state is an index into this
    /// array.
    /// </summary>
    private ArrayList elementArrayStatesList;
    private ArrayList elementEnabledList;
    private ArrayList elementVisibleList;

    private GUIStyle elementStyle;
    private GUIStyle elementNameStyle;
    private int elementNameStyleFontSize;

    /// <summary>
    /// Maps a setting id, as text, to its state, as text; clicks, SetElementState and LoadSettings
    /// fill it, and GetElementState reads it.
    /// </summary>
    private Dictionary<string, string> id_state_list = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by element index, not by setting id.
    /// </summary>
    private Dictionary<int, DropDownList> dropDownElementsList = new Dictionary<int, DropDownList>();

    private MenuForSettingsChangeEvent callbackInstance;
    private DropDownListEvent dropDownListCallback;

    private string saveFilePath = string.Empty;

    /// <summary>
    /// Index of the open drop-down found during the current Display pass, or -1 if none is open.
    /// </summary>
    private int redrawOnTop = -1;

    //----------------------------------------------------------
    public MenuForSettings(GUIStyle _elementNameStyle, GUIStyle _elementStyle, MenuForSettingsChangeEvent _callbackInstance, string _saveFilePath)
    {
        elementNameStyle = _elementNameStyle;
        elementStyle = _elementStyle;
        callbackInstance = _callbackInstance;
        saveFilePath = _saveFilePath;

        // Taken once here; every row is this font size plus 10 pixels high.
        elementNameStyleFontSize = elementNameStyle.fontSize;

        idList = new ArrayList();
        namesList = new ArrayList();

        namesRectList = new ArrayList();
        elementRectList = new ArrayList();
        elementTypeList = new ArrayList();
        elementStateList = new ArrayList();
        elementArrayStatesList = new ArrayList();
        elementEnabledList = new ArrayList();
        elementVisibleList = new ArrayList();

        // Drop-down lists report their changes through dropDownListEvent.
        dropDownListCallback = dropDownListEvent;
    }

    //------------------------------------------------ 
    public void Display()
    {
        redrawOnTop = -1;

        for (int i = 0; i < namesList.Count; i++)
        {
            //First see if the item is enabled / disabled
            if (!((bool)elementEnabledList[i]))
                GUI.enabled = false;

            //Second see if the item is visible
            if (((bool)elementVisibleList[i]))
            {
                GUI.Label((Rect)namesRectList[i], namesList[i].ToString(), elementNameStyle);

                switch ((SettingType)elementTypeList[i])
                {
                    case SettingType.TOGGLE_BUTTON:
                        // The button shows the label of the current state, and each click proposes
                        // the next one with wrap-around: with the labels Off, Low and High, a
                        // click on High proposes Off.
                        if (GUI.Button((Rect)elementRectList[i], ((string[])elementArrayStatesList[i])[(int)elementStateList[i]], elementStyle))
                        {
                            if (callbackInstance != null)
                            {
                                // The callback sees the proposed state first, and only a true
                                // answer stores it.
                                if (callbackInstance((int)idList[i], ((int)elementStateList[i] + 1) % ((string[])elementArrayStatesList[i]).Length))
                                {
                                    elementStateList[i] = ((int)elementStateList[i] + 1) % ((string[])elementArrayStatesList[i]).Length;
                                    id_state_list[idList[i].ToString()] = ((int)elementStateList[i]).ToString();
                                }
                            }
                            else
                            {
                                elementStateList[i] = ((int)elementStateList[i] + 1) % ((string[])elementArrayStatesList[i]).Length;
                                id_state_list[idList[i].ToString()] = ((int)elementStateList[i]).ToString();
                            }

                            // Saved after every click, including one whose change the callback
                            // refused.
                            SaveSettings();
                        }

                        break;

                    case SettingType.DROPDOWN_LIST:
                        // An open list is drawn here, where it takes the clicks before the rows below it,
                        // and once more after them all, on top
                        if (dropDownElementsList[i].Active)
                        {
                            redrawOnTop = i;
                        }

                        dropDownElementsList[i].Display();
                        break;
                    default:
                        break;
                }
            }

            // Resetting here keeps a disabled element from greying out every element drawn after
            // it.
            GUI.enabled = true;
        }

        // Drawing the open list a second time, after all the rows, places it above any rows that
        // come later.
        if(redrawOnTop >= 0)
            dropDownElementsList[redrawOnTop].Display();
    }

    //------------------------------------------------ 
    void dropDownListEvent(int _id, int _state)
    {
        // Follows the same accept-then-store rule as the toggle buttons; the element is found by
        // its setting id, so the id must belong to an added element.
        if (callbackInstance != null)
        {
            if (callbackInstance(_id, _state))
            {
                elementStateList[idList.IndexOf(_id)] = _state;
                id_state_list[_id.ToString()] = _state.ToString();
            }
        }
        else
        {
            elementStateList[idList.IndexOf(_id)] = _state;
            id_state_list[_id.ToString()] = _state.ToString();
        }

        SaveSettings();
    }

    //----------------------------------------------------------
    public Rect GetRect()
    {
        return containerRectangle;
    }

    //----------------------------------------------------------
    public void SetRect(Rect _containerRect)
    {
        // Must be set before AddElement, which lays out rows from this rectangle; changing it
        // later does not move rows already added.
        containerRectangle = _containerRect;
    }

    //------------------------------------------------ 
    public void AddElement(string name, int id, SettingType elementType, string[] elementStates, int currentState, bool enabled, bool visible = true)
    {
        int offsetX = 10;
        int offsetY = 5;

        // A name already in the list makes the call do nothing, even with a different id.
        if (!(namesList.Contains(name)))
        {
            namesList.Add(name);
            idList.Add(id);

            Rect currentRect;

            if (visible)
            {
                if (namesRectList.Count == 0)
                {
                    // Each cell is half the inner width and the font size plus 10 high: in a
                    // container at (0,0) that is 400 wide, with font size 14, the first name cell
                    // is (10,5,190,24) and its control cell is (200,5,190,24).
                    currentRect = new Rect(containerRectangle.x + offsetX, containerRectangle.y + offsetY, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }
                else
                {
                    // Each new row starts 5 pixels below the previous name cell, so in the example
                    // above the second row sits at y 34.
                    currentRect = new Rect(containerRectangle.x + offsetX, ((Rect)namesRectList[namesRectList.Count - 1]).yMax + offsetY, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }

                namesRectList.Add(currentRect);

                if (elementRectList.Count == 0)
                {
                    currentRect = new Rect(containerRectangle.x + containerRectangle.width * 0.5f, containerRectangle.y + offsetY, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }
                else
                {
                    // The control takes the y of the name cell just added, which keeps both cells
                    // on one row.
                    currentRect = new Rect(containerRectangle.x + containerRectangle.width * 0.5f, ((Rect)namesRectList[namesRectList.Count - 1]).y, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }

                elementRectList.Add(currentRect);
            }
            else
            {
                // After the first row, an invisible element copies the previous row's cells, so it
                // takes no vertical space and the next visible row is placed as if it were absent.
                if (namesRectList.Count == 0)
                {
                    currentRect = new Rect(containerRectangle.x + offsetX, containerRectangle.y + offsetY, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }
                else
                {
                    currentRect = ((Rect)namesRectList[namesRectList.Count - 1]);
                }

                namesRectList.Add(currentRect);

                if (elementRectList.Count == 0)
                {
                    currentRect = new Rect(containerRectangle.x + containerRectangle.width * 0.5f, containerRectangle.y + offsetY, (containerRectangle.width - 2 * offsetX) * 0.5f, elementNameStyleFontSize + 10);
                }
                else
                {
                    currentRect = ((Rect)elementRectList[elementRectList.Count - 1]);
                }

                elementRectList.Add(currentRect);
            }

            elementArrayStatesList.Add(elementStates);
            elementTypeList.Add(elementType);
            elementStateList.Add(currentState);
            elementEnabledList.Add(enabled);
            elementVisibleList.Add(visible);

            if (elementType == SettingType.DROPDOWN_LIST)
            {
                // The list fills the element's control cell and opens on currentState.
                DropDownList dropDown = new DropDownList(elementStyle, 5, id, dropDownListCallback);
                dropDown.SetRect(currentRect);
                dropDown.LoadValues(elementStates, currentState);

                // namesRectList.Count - 1 is the index of the element just added, which is the
                // index Display uses to find this list.
                dropDownElementsList.Add(namesRectList.Count - 1, dropDown);
            }
        }

    }

    //------------------------------------------------ 
    public void ClearElements()
    {
        // The states in id_state_list are kept, so GetElementState still answers for ids that were
        // cleared.
        idList.Clear();
        namesList.Clear();

        namesRectList.Clear();
        elementRectList.Clear();
        elementTypeList.Clear();
        elementStateList.Clear();
        elementArrayStatesList.Clear();
        elementEnabledList.Clear();
        elementVisibleList.Clear();

        dropDownElementsList.Clear();
    }

    //------------------------------------------------ 
    public void ApplySettings()
    {
        // Sends every element's current state to the callback and ignores its answers.
        for (int i = 0; i < namesList.Count; i++)
        {
            if (callbackInstance != null)
                callbackInstance((int)idList[i], (int)elementStateList[i]);
        }
    }

    //------------------------------------------------ 
    public void SaveSettings()
    {
        SaveSettings(saveFilePath);
    }

    //------------------------------------------------ 
    public void SaveSettings(string fileName)
    {
        // Create the XmlDocument.
        XmlDocument doc = new XmlDocument();

        XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        doc.AppendChild(docNode);

        //Create the main node
        XmlNode settingsNode = doc.CreateElement("settings");
        doc.AppendChild(settingsNode);

        // Writes one setting element per menu element, in the order they were added, with the id
        // as an attribute and a state child holding the state index.
        for (int i = 0; i < idList.Count; i++)
        {
            //Creates the setting node
            XmlNode settingNodeNew = doc.CreateElement("setting");
            XmlAttribute att = doc.CreateAttribute("id");
            att.Value = idList[i].ToString();
            settingNodeNew.Attributes.Append(att);
            settingsNode.AppendChild(settingNodeNew);

            //Creates a node inside the setting node with the state value
            XmlNode settingStateNode = doc.CreateElement("state");
            settingStateNode.AppendChild(doc.CreateTextNode(((int)elementStateList[i]).ToString()));
            settingNodeNew.AppendChild(settingStateNode);
        }

        // Save the document to a file and auto-indent the output.
        doc.Save(fileName);
    }

    //------------------------------------------------ 
    public void LoadSettings()
    {
        LoadSettings(saveFilePath);
    }

    //------------------------------------------------ 
    public void LoadSettings(string fileName)
    {
        string loadedSettings = UsefulFunctions.FileToString(fileName);

        // Cleared first, so states from an earlier load or click are gone even when the file
        // yields no text.
        id_state_list.Clear();

        if ((loadedSettings != null) && (loadedSettings.Length > 0))
        {
            XmlDocument parser = new XmlDocument();
            parser.XmlResolver = null;

            int pos = loadedSettings.IndexOf("<");

            // Any characters before the first '<' are skipped before parsing.
            parser.LoadXml(loadedSettings.Substring(pos));
            XmlNodeList settingNodes;
            XmlNode rootNode = parser.DocumentElement;

            settingNodes = rootNode.SelectNodes("setting");

            if (settingNodes.Count > 0)
            {
                foreach (System.Xml.XmlNode ndInfo in settingNodes)
                {
                    // A repeated id in the file makes Dictionary.Add throw. The state is kept as
                    // raw text, and the menu elements' own states are not changed here.
                    id_state_list.Add(ndInfo.Attributes["id"].Value, ndInfo["state"].InnerXml);
                }
            }
        }
    }

    //----------------------------------------------------------
    public int GetElementState(int elementId)
    {
        string out_value = string.Empty;

        // Returns -1 for an id with no stored state; a stored value that is not a number gives 0,
        // because TryParse sets its result to 0 when it fails.
        if (id_state_list.TryGetValue(elementId.ToString(), out out_value))
        {
            int state = -1;
            int.TryParse(out_value, out state);

            return state;
        }

        return -1;
    }

    //----------------------------------------------------------
    public void SetElementState(int elementId, int _state, bool _enabled)
    {
        // An id that was never added gives index -1, which the ArrayList indexer rejects with an
        // exception; this method writes nothing to the file.
        elementStateList[idList.IndexOf(elementId)] = _state;
        elementEnabledList[idList.IndexOf(elementId)] = _enabled;
        id_state_list[elementId.ToString()] = _state.ToString();
    }
}
