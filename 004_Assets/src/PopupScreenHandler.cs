/*
 * Drives a popup with up to three buttons, a cancel control, and title, message and value labels.
 * Callers fill the labels with ShowTexts, set up buttons with ShowButton, and register actions
 * through the callback properties or ShowButton. OnClick routes a click by the clicked object's
 * name to the matching combined callback or, for any other name, to the cancel callback. The
 * parallel button, label and callback arrays are built on the first ShowButton, and Hide clears
 * every registered action.
 */
using UnityEngine;
using System;

/// <summary>
/// Handler for the generic button on the generic looking popup screen.
/// This was refactored into a generic popup screen where changed depending on what is wanted at launch
/// For sake of simplicity some of the properties are a bit confusing
/// </summary>
public class PopupScreenHandler : UIHandler
{
    /// <summary>
    /// Size of the three parallel arrays, so valid indexes for ShowButton, ShowButtonLabel and the
    /// callback slots run from 0 to 2.
    /// </summary>
    private const int BUTTON_AMOUNT = 3;
	public UIButton _button1;
    public UIButton _button2;
    public UIButton _button3;
    public UIButton _genericBtnCancel;
    public UILabel _genericLabelTitle;
    public UILabel _genericLabelMessage;
    public UILabel _genericLabelValue;
    public UILabel _genericButtonLabel1;
    public UILabel _genericButtonLabel2;
    public UILabel _genericButtonLabel3;
    public Transform _iconPosition;

    private Action _button1Callback;
    private Action _button2Callback;
    private Action _button3Callback;
    private Action _buttonCancelCallback; //public callback which has more than one use

    /// <summary>
    /// Parallel arrays indexed by button number and created by Init. Each _callbacks slot may
    /// combine the property callback with extra actions added through ShowButton.
    /// </summary>
    private UIButton[] _buttons;
    private UILabel[] _buttonLabels;
    private Action[] _callbacks;

    #region Properties

    public UIButton _Button1 { get { return _button1; } }
    public UIButton _Button2 { get { return _button2; } }
    public UIButton _Button3 { get { return _button3; } }
    public UIButton _GenericBtnCancel { get { return _genericBtnCancel; } }
    public UILabel _GenericLabelTitle { get { return _genericLabelTitle; } }
    public UILabel _GenericLabelMessage { get { return _genericLabelMessage; } }
    public UILabel _GenericLabelValue { get { return _genericLabelValue; } }
    public UILabel _GenericButtonLabel1 { get { return _genericButtonLabel1; } }
    public UILabel _GenericButtonLabel2 { get { return _genericButtonLabel2; } }
    public UILabel _GenericButtonLabel3 { get { return _genericButtonLabel3; } }

    /// <summary>
    /// Before Init only the field changes, and Init copies it in later. After Init the old value is
    /// removed from the slot and the new one added, which keeps any extras: a slot holding A+B,
    /// with the field set to A, becomes B+C when set to C.
    /// </summary>
    public Action _Button1Callback
    {
        set { if (_callbacks != null) _callbacks[0] = _callbacks[0] - _button1Callback + value; _button1Callback = value; }
        get { return _button1Callback; }
    }

    public Action _Button2Callback
    {
        set { if (_callbacks != null) _callbacks[1] = _callbacks[1] - _button2Callback + value; _button2Callback = value; }
        get { return _button2Callback; }
    }

    public Action _Button3Callback
    {
        set { if (_callbacks != null) _callbacks[2] = _callbacks[2] - _button3Callback + value; _button3Callback = value; }
        get { return _button3Callback; }
    }

    public Action _ButtonCancelCallback
    {
        set { _buttonCancelCallback = value; }
        get { return _buttonCancelCallback; }
    }

    #endregion

    #region Setup

    /// <summary>
    /// Copies the current callback fields into the slots, so property callbacks set before the
    /// first ShowButton are kept.
    /// </summary>
    void Init()
    {
        _buttons = new UIButton[BUTTON_AMOUNT]{ _button1, _button2, _button3 };
        _buttonLabels = new UILabel[BUTTON_AMOUNT] {_genericButtonLabel1, _genericButtonLabel2, _genericButtonLabel3};
        _callbacks = new Action[BUTTON_AMOUNT]{ _button1Callback, _button2Callback, _button3Callback};
    }

    /// <summary>
    /// Drops the array references before the base cleanup; the null check covers a popup destroyed
    /// before Init ran.
    /// </summary>
    public override void OnDestroy()
    { 
        if (_buttons != null)
        for (int i =  0; i < BUTTON_AMOUNT; i++){
            _buttons[i] = null;
            _buttonLabels[i] = null;
            _callbacks[i] = null;
        }
        
        base.OnDestroy();
    }

    /// <summary>
    /// Clears the slots but not the property fields, so clicks do nothing until a setter or
    /// ShowButton adds an action. A later setter then puts in just its new value.
    /// </summary>
    public void Hide()
    {
        if (_callbacks != null)
        for (int i = 0; i < BUTTON_AMOUNT; i++)
            _callbacks[i] = null;

        _buttonCancelCallback = null;
    }
    #endregion

    #region Labels
    /// <summary>
    /// Changes properties on the buttons
    /// </summary>
    /// <param name="index">Which button</param>
    /// <param name="doShow">Whether to show button or not</param>
    /// <param name="text">Text donoted either to the icon or to the label</param>
    /// <param name="callback">Additional callback to the callback already attached to the button</param>
    public void ShowButton(int index, bool doShow, string text, Action callback = null)
    {
        // The first call builds the arrays, and ShowButtonLabel and numbered button clicks rely on
        // this having happened.
        if (_buttons == null)
            Init();

        _buttons[index].gameObject.SetActive(doShow);
        // Appends rather than replaces, so calling ShowButton twice with callbacks makes one click
        // run both.
        if (callback != null) _callbacks[index] += callback;
        ShowButtonLabel(index, text);
    }

    public void ShowButtonLabel(int index, string text)
    {
        _buttonLabels[index].text = text;
    }


    public void ShowTexts(string titleText, string messageText, string valueText)
    {
        SetTextLabel(_genericLabelTitle, titleText);
        SetTextLabel(_genericLabelMessage, messageText);
        SetTextLabel(_genericLabelValue, valueText);
    }
    #endregion

    #region inernal methods
    private void SetTextLabel(UILabel label, String text)
    {
        // Skips missing labels, so a popup layout may leave any of the three text labels
        // unassigned.
        if (label != null)
        {
            label.text = text;
        }
    }
    #endregion

    #region Button clicks

    public override void OnClick(GameObject obj)
    {
        int index= -1;
        // Button_1 to Button_3 select slots 0 to 2; every other name, such as the cancel
        // control's, leaves the index at -1.
        switch (obj.name) {
            case "Button_1":
                index = 0;
                break;
            case "Button_2":
                index = 1;
                break;
            case "Button_3":
                index = 2;
                break;
            }

        // With index -1 only the cancel callback runs, if one is set; an empty slot does nothing.
        if (index == -1 && _buttonCancelCallback != null) {
            _buttonCancelCallback();
        }
        else if (index >= 0 && _callbacks[index]!=null)
            _callbacks[index]();
    }
    #endregion
}
