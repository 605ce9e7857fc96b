/*
 * Drives a player-name entry form. Init hooks a per-keystroke character filter and a change
 * handler into the NGUI input, so every edit re-runs the length checks and enables the confirm
 * button only while the name passes them. Confirming checks the length again, shows a network-busy
 * blocker and sends the name through the action presenter. On success the widget is disposed and a
 * confirmation popup opens with the name the backend returned. Each rejection removes the blocker
 * and writes a red message into the information label. The continue and cancel callbacks passed to
 * Init run from that popup or from the close button.
 */
using System.Globalization;
using System;
using HeroUI.Presenter;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class NameInputWidget : HeroUIWidget
    {
        public UIInput InputField;
        public UILabel InformationLabel;
        public GameObject Valid;
        public GameObject Validating;
        public GameObject Invalid;
        public UIButton ConfimButton;

        private Action onContinueCallback;
        private Action onCancelCallback;

        private IActionPresenter actionPresenter;
        private IUnityResourceInstantiator uiFactory;

        /// <summary>
        /// Unicode categories that Validate accepts beyond ASCII letters and digits; OtherLetter
        /// admits letters without case, such as CJK ideographs.
        /// </summary>
        private readonly UnicodeCategory[] allowedCats = {
            UnicodeCategory.LowercaseLetter,
            UnicodeCategory.UppercaseLetter,
            UnicodeCategory.DecimalDigitNumber,
            UnicodeCategory.OtherLetter
        };

        private NameValidationPresenter nameValidation;

        /// <summary>
        /// Only one blocker reference is kept, so HideNetworkBusyBlocker removes the one created by
        /// the most recent ShowNetworkBusyBlocker.
        /// </summary>
        private GameObject networkBusyBlocker;

        /// <summary>
        /// Must run before any input or button event, because ValidateAll dereferences
        /// nameValidation and OnConfirmPressed uses actionPresenter.
        /// </summary>
        public void Init(IUnityResourceInstantiator uiFactory, IActionPresenter actionPresenter, NameValidationPresenter nameValidation, Action onContinueCallback, Action onCancelCallback)
        {
            this.actionPresenter = actionPresenter;
            this.uiFactory = uiFactory;
            this.nameValidation = nameValidation;

            this.onContinueCallback = onContinueCallback;
            this.onCancelCallback = onCancelCallback;

            // NGUI's built-in validation is switched off, so onValidate (Validate) is the only
            // per-character filter.
            InputField.validation = UIInput.Validation.None;
            InputField.onValidate = Validate;
            // The handler is bound by its name string, so renaming UpdateValidityIndicator also
            // requires changing this string.
            InputField.onChange.Add(new EventDelegate(this, "UpdateValidityIndicator"));

            InformationLabel.text = string.Empty;
            // The button stays disabled until the first change event finds a name that passes
            // ValidateAll.
            ConfimButton.isEnabled = false;
        }

        /// <summary>
        /// The name shown is the one returned by the backend, which can differ from the typed text;
        /// each popup button runs its callback only if that callback is non-null.
        /// </summary>
        private void ShowConfirmedPopup(string name)
        {
            NameConfirmedWidget confirmedWidget = uiFactory.GetInstance<NameConfirmedWidget>();

            confirmedWidget.Show(
                title: LocalizationManager.GetLocalizedString("Name_Input_Confirmed_Title"),
                description: LocalizationManager.GetLocalizedString("Name_Input_Confirmed_Description"),
                name: name,
                confirmText: LocalizationManager.GetLocalizedString("Name_Input_Confirmed_Confirm"),
                OnConfirm: () => {
                    if (onContinueCallback != null) {
                        onContinueCallback();
                    }
                },
                OnCancel: () => {
                    if (onCancelCallback != null) {
                        onCancelCallback();
                    }
                }
                );
        }

        /// <summary>
        /// A failed length check leaves the message from ValidateAll in place and sends nothing.
        /// Every one of the four outcomes removes the blocker, but only success disposes the widget
        /// before the popup opens.
        /// </summary>
        public void OnConfirmPressed()
        {
            string name = InputField.value;

            if (ValidateAll(name)) {

                ShowNetworkBusyBlocker();

                actionPresenter.SetPlayerName(name, backendName =>
                {
                    Dispose();
                    HideNetworkBusyBlocker();
                    ShowConfirmedPopup(backendName);
                },
                OnNotAllowed: () => {
                    HideNetworkBusyBlocker();
                    OnNotAllowed();
                },
                OnNotAvailable: () => {
                    HideNetworkBusyBlocker();
                    OnNotAvailable();
                },
                OnInternalError: () => {
                    HideNetworkBusyBlocker();
                    OnInternalError();
                });
            }
        }

        /// <summary>
        /// Refreshes the information label and the Invalid marker for the final text without
        /// changing the button state.
        /// </summary>
        public void OnInputFinished()
        {
            string name = InputField.value;
            ValidateAll(name);
        }

        /// <summary>
        /// Dispose runs before the cancel callback, so the callback sees the widget already
        /// disposed.
        /// </summary>
        public void OnCloseClicked()
        {
            Dispose();
            onCancelCallback();
        }

        /// <summary>
        /// NGUI calls this for each typed character: returning the character keeps it and returning
        /// '\0' drops it. For example, 'é' (LowercaseLetter) is kept, while ' ' (SpaceSeparator)
        /// and '_' (ConnectorPunctuation) are dropped. ASCII letters and digits are accepted before
        /// the category lookup, which they would pass anyway.
        /// </summary>
        protected char Validate(string text, int pos, char ch)
        {
            if (ch >= 'A' && ch <= 'Z') {
                return ch;
            }

            if (ch >= 'a' && ch <= 'z') {
                return ch;
            }

            if (ch >= '0' && ch <= '9') {
                return ch;
            }

            // A char is one UTF-16 unit, so a character outside the Basic Multilingual Plane
            // arrives as surrogates whose category is Surrogate and is dropped.
            UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(ch);

            foreach (UnicodeCategory allowed in allowedCats) {
                if (cat.Equals(allowed)) {
                    return ch;
                }
            }

            return '\0';
        }

        /// <summary>
        /// When the button is unassigned, the handler logs the problem and returns instead of
        /// throwing.
        /// </summary>
        protected void UpdateValidityIndicator()
        {
            if (ConfimButton == null) {
                DebugLog.Error("Could not update name validation button, because its not connected to {0}", this);
                return;
            }

            ConfimButton.isEnabled = ValidateAll(InputField.value);
        }

        /// <summary>
        /// Has UI side effects even when only the result is wanted. It clears the label, tests too
        /// long before too short and returns at the first failure, so only one message shows,
        /// formatted with the limit taken from the presenter. Invalid is switched off only when a
        /// check passes.
        /// </summary>
        protected bool ValidateAll(string name)
        {
            InformationLabel.text = string.Empty;
            if (nameValidation.isTooLong(name)) {

                setActiveIfNotNull(Invalid, true);

                InformationLabel.text = LocalizationManager.GetLocalizedStringWithFormat("WorldMap_PlayerInput_Validation_IsTooLong", nameValidation.getMaximumPlayerNameLength());
                InformationLabel.color = new Color(255, 0, 0, 255);
                return false;
            }
            else {
                setActiveIfNotNull(Invalid, false);
            }

            if (nameValidation.isTooShort(name)) {
                setActiveIfNotNull(Invalid, true);

                InformationLabel.text = LocalizationManager.GetLocalizedStringWithFormat("WorldMap_PlayerInput_Validation_IsTooShort", nameValidation.getMinimumPlayerNameLength());
                InformationLabel.color = new Color(255, 0, 0, 255);
                return false;
            }
            else {
                setActiveIfNotNull(Invalid, false);
            }

            return true;
        }

        /// <summary>
        /// Lets Invalid stay unassigned in the inspector without causing errors.
        /// </summary>
        private void setActiveIfNotNull(GameObject go, bool value)
        {
            if (go != null) {
                go.SetActive(value);
            }
        }

        /// <summary>
        /// Backend rejection handlers: each one sets Invalid and shows its own localized message
        /// and leaves the confirm button as it was.
        /// </summary>
        private void OnNotAllowed()
        {
            setActiveIfNotNull(Invalid, true);
            InformationLabel.text = LocalizationManager.GetLocalizedString("WorldMap_PlayerInput_Validation_IsBlacklisted");
            InformationLabel.color = new Color(255, 0, 0, 255);
        }

        private void OnNotAvailable()
        {
            setActiveIfNotNull(Invalid, true);
            InformationLabel.text = LocalizationManager.GetLocalizedString("WorldMap_PlayerInput_Validation_IsAlreadyTaken");
            InformationLabel.color = new Color(255, 0, 0, 255);
        }

        private void OnInternalError()
        {
            setActiveIfNotNull(Invalid, true);
            InformationLabel.text = LocalizationManager.GetLocalizedString("WorldMap_PlayerInput_Validation_Error");
            InformationLabel.color = new Color(255, 0, 0, 255);
        }

        /// <summary>
        /// SetParent with worldPositionStays set to false keeps the prefab's local layout under the
        /// root panel.
        /// </summary>
        private void ShowNetworkBusyBlocker()
        {
            GameObject blocker = Instantiate(ResourcesManager.Instance.Load(LoadingConstants.NETWORK_BUSY_PANEL)) as GameObject;
            blocker.transform.SetParent(UiUtils.RootPanel.transform, false);
            blocker.SetActive(true);
            networkBusyBlocker = blocker;
        }

        /// <summary>
        /// The object is deactivated first because Unity's Destroy only takes effect at the end of
        /// the frame.
        /// </summary>
        private void HideNetworkBusyBlocker()
        {
            networkBusyBlocker.SetActive(false);
            Destroy(networkBusyBlocker);
        }
    }
}
