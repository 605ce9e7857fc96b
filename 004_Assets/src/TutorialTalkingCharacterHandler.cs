/*
 * Shows tutorial characters and their speech bubbles on the left and right pivots.
 * ShowCharacterType replaces the character on one side, highlights the speaker, dims the other
 * side and shows only the speaker's bubble with its tween restarted. A fullscreen click is
 * forwarded to _OnFullscreenClicked.
 */
using System;
using UnityEngine;
using Tutorial.Steps;

public class TutorialTalkingCharacterHandler : UIHandler {
	//Refed from prefab
	public GameObject _initLeftSpeechBubble;
    public GameObject _initRightSpeechBubble;

    public GameObject _leftSpeechBubble;
    public GameObject _rightSpeechBubble;
    
    public Transform _pivotLeft;
    public Transform _pivotRight;
	
	public UILabel _leftCharactername;
	public UILabel _rightCharactername;

	public GameObject[] _characters;

    private UISprite _displayedOnLeft;
    private UISprite _displayedOnRight;

    private Action _onFullscreenClicked;
    public Action _OnFullscreenClicked {
        get { return _onFullscreenClicked; } 
        set { _onFullscreenClicked = value; }
    }

    /// <summary>
    /// Writes the same text to both bubbles and activates both. ShowCharacterType then hides
    /// whichever side is not speaking.
    /// </summary>
    public void ShowSpeechText(string text) {
        _leftSpeechBubble.gameObject.SetActive(true);
        _rightSpeechBubble.gameObject.SetActive(true);
        UILabel leftLabel = _leftSpeechBubble.GetComponentInChildren<LocalizedLabel>();
        UILabel rightLabel = _rightSpeechBubble.GetComponentInChildren<LocalizedLabel>();
        leftLabel.text = text;
        rightLabel.text = text;
    }

	public void Clean() {
		Remove(true);
		Remove(false);
	}

	/// <summary>
	/// Destroys the character shown on the chosen side and hides that side's name label.
	/// </summary>
	private void Remove(bool left){
		if(left && _displayedOnLeft != null){
			Destroy(_displayedOnLeft.gameObject);
            _leftCharactername.gameObject.SetActive(false);
		}
		if(!left && _displayedOnRight != null){
			Destroy(_displayedOnRight.gameObject);
            _rightCharactername.gameObject.SetActive(false);
        }
	}

    public void ShowSpeechBubbleLeft() {
        UITweener tweener = _initLeftSpeechBubble.gameObject.GetComponent<UITweener>();
        tweener.enabled = true;
        tweener.PlayForward();
    }

    public void ShowSpeechBubbleRight() {
        UITweener tweener = _initRightSpeechBubble.gameObject.GetComponent<UITweener>();
        tweener.enabled = true;
        tweener.PlayForward();
    }

	/// <summary>
	/// Empty only clears the side. The enum value is used directly as the index into _characters,
	/// and out-of-range values are logged and ignored.
	/// </summary>
	public void ShowCharacterType(TutorialCharacterType _characterType, bool isLeft){
		this.Remove(isLeft);
		if(_characterType == TutorialCharacterType.Empty) {
			return;
		}
		int index = (int)_characterType;
        if (index >= _characters.Length) {
            DebugLog.Error("Tutorial Character - trying to show invalid character " + _characterType + ", id " + index + " of " + _characters.Length);
            return;
        }
		var character = Instantiate(_characters[index]) as GameObject;
		character.gameObject.SetActive(true);		
		character.transform.parent = isLeft ? _pivotLeft : _pivotRight;		
		character.transform.localScale=Vector3.one;
		character.transform.localPosition = Vector3.zero;
		
        UISprite sprite = character.GetComponent<UISprite>();
        // Right-side characters are mirrored so that both sides face the centre.
        sprite.flip = isLeft ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;

        UITweener rightwin = _rightSpeechBubble.gameObject.GetComponent<UITweener>();
        UITweener leftwin = _leftSpeechBubble.gameObject.GetComponent<UITweener>();

        if (isLeft) {
            _displayedOnLeft = sprite;

            HighlightCharacter(_displayedOnLeft, true);
            HighlightCharacter(_displayedOnRight, false);

            _leftSpeechBubble.gameObject.SetActive(true);
            _rightSpeechBubble.gameObject.SetActive(false);

            leftwin.ResetToBeginning();
            leftwin.PlayForward();
        } else {
            _displayedOnRight = sprite;

            HighlightCharacter(_displayedOnLeft, false);
            HighlightCharacter(_displayedOnRight, true);

            _leftSpeechBubble.gameObject.SetActive(false);
            _rightSpeechBubble.gameObject.SetActive(true);

            rightwin.ResetToBeginning();
            rightwin.PlayForward();
        }
		
        // Resizes the sprite to its source dimensions after the character is placed and scaled.
        sprite.MakePixelPerfect();
	}

	public override void OnClick(GameObject obj) {
        if(_onFullscreenClicked != null)
            _onFullscreenClicked();
    }

    /// <summary>
    /// The speaker is drawn in full white. The other side is tinted to 80/255, about 31%
    /// brightness, to dim it.
    /// </summary>
    private void HighlightCharacter(UISprite sprite, bool shown) {
        if (sprite != null) {
            if (shown) {
                sprite.color =  Color.white;
            }else {
                sprite.color = new Color(80.0f / 255.0f, 80.0f / 255.0f, 80.0f / 255.0f);
            }
        }
    }
}
