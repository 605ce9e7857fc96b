/*
 * Shows attack predictions above a unit. ShowPredictionLabel turns a damage range into a kill
 * range through the unit's damage system, caps it at the units left, and writes it as "min-max".
 * It then colors the label and picks icons by prediction type. The decimate icon is shown and
 * hidden on its own and survives each new prediction. Update tilts both widgets every frame to
 * follow the camera's pitch. Init must supply the unit before any prediction is shown.
 */
using System;
using BattleExtension;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using UnityEngine;

namespace BattleView
{
    public class UnitViewPrediction : MonoBehaviour
    {
        BaseUnit _unit;
        Color _originalColor;
        public UILabel _predictionsLabel;
        public UISprite _decimateIcon;
        public UISprite _attackIcon;
        public UISprite _highgroundIcon;
        public UISprite _debuffIcon;
        /// <summary>
        /// Optional: every use of it is guarded by a null check.
        /// </summary>
        public UISprite _healIcon;
        public GameObject _predictionWidget;
        public GameObject _decimateWidget;

        public void Awake()
        {
            // The label's starting color is saved before anything changes it, for the default
            // prediction type to restore.
            _originalColor = _predictionsLabel.color;
            DisableEverything ();
        }

        public void Update(){
            Camera cam = Camera.main;
            // The widget pitch is the camera pitch minus 15 degrees, so a camera pitched at 45
            // gives 30. Yaw and roll are copied from the decimate icon.
            var cameraX = -15f + cam.transform.rotation.eulerAngles.x;
            float y = _decimateIcon.transform.localRotation.eulerAngles.y; 
            float z = _decimateIcon.transform.localRotation.eulerAngles.z; 
            _predictionWidget.transform.localRotation = Quaternion.Euler (cameraX, y, z);
            _decimateWidget.transform.localRotation = Quaternion.Euler (cameraX, y, z);
        }

        public void Init(BaseUnit unit)
        {
            this._unit = unit;
        }

        public void SetParent(Transform parent){
            transform.parent        = parent;
            transform.localPosition = Vector3.zero ;
        }

        public void Destroy(){
            Destroy(gameObject);
        }

        public void Hide()
        {
            HideDecimateIcon();
            HidePredictions();
        }

        public void ShowDecimateIcon(BattleExtension.Enumerations.UnitTypes type)
        {
            // The GameObject's name is switched along with the icon, to Decimate_Active here and
            // Decimate_Inactive when hidden.
            _decimateIcon.spriteName = "BIT_Icon_Decimate";
            _decimateIcon.enabled = true;
            _decimateIcon.gameObject.name = "Decimate_Active";
        }

        public void ShowDamageTypeIcon(DamageType damageType)
        {
            _attackIcon.enabled = true;
            // Physical gets the physical sprite, and every other damage type gets the magical one.
            if (damageType == DamageType.Physical)
            {
                _attackIcon.spriteName = "BIT_Icon_Physical";
            }
            else
            {
                _attackIcon.spriteName = "BIT_Icon_Magical";
            }
        }

        public void HideDecimateIcon()
        {
            _decimateIcon.gameObject.name = "Decimate_Inactive";
            _decimateIcon.enabled = false;
        }

        /// <summary>
        /// The debuff and heal icons and the decimate icon keep their enabled state here.
        /// </summary>
        public void HidePredictions()
        {
            _attackIcon.enabled = false;
            _highgroundIcon.enabled = false;
            _predictionsLabel.enabled = false;

            _predictionWidget.SetActive(false);
        }

        private DamagePrediction convertToKills(DamagePrediction prediction)
        {
            // Both ends of the damage range are converted to kill counts. The damage type is kept,
            // and the two middle constructor arguments are 0.
            var damageSystem = _unit.DamageSystem;
            var kills = damageSystem.KillsEstimation(prediction.Min);
            var kills1 = damageSystem.KillsEstimation(prediction.Max);
            return new DamagePrediction(kills, kills1, 0, 0, prediction.DamageType);
        }

        public void ShowPredictionLabel(DamagePrediction prediction, PredictionTypes type)
        {
            // DisableEverything would also hide the decimate icon, so its state is saved and
            // restored around the call.
            var previousState = _decimateIcon.enabled;
            DisableEverything ();
            _decimateIcon.enabled = previousState;

            prediction = convertToKills(prediction);

            // Kills are capped at the units left. A range of 3 to 7 kills with 5 units left
            // becomes "3-5".
            prediction = new DamagePrediction(Math.Min(prediction.Min, _unit.DamageSystem.UnitsLeft),
                Math.Min(prediction.Max, _unit.DamageSystem.UnitsLeft),
                0, 0,
                prediction.DamageType);

            _predictionsLabel.text = string.Format("{0}-{1}", prediction.Min, prediction.Max);

            if (type == PredictionTypes.Decimate)
            {
                ShowDamageTypeIcon(prediction.DamageType);
                _predictionsLabel.enabled = true;
                _predictionsLabel.color = new Color(0,255,0);
            }
            else if (type == PredictionTypes.Fire)
            {
                ShowDamageTypeIcon(prediction.DamageType);
                _predictionsLabel.enabled = true;
                _predictionsLabel.color = new Color(255,0,0);
            }
            else if(type == PredictionTypes.Highground)
            {
                ShowDamageTypeIcon(prediction.DamageType);
                _predictionsLabel.enabled = true;
                _predictionsLabel.color = new Color(0,255,0);
                _highgroundIcon.enabled = true;
            }
            else if (type == PredictionTypes.FireDebuff)
            {
                // FireDebuff and HealBuff show only their icon. The label text is set but stays
                // disabled, and no damage-type icon appears.
                _debuffIcon.enabled = true;
            }
            else if (type == PredictionTypes.HealBuff)
            {
                if (_healIcon != null) {
                    _healIcon.enabled = true;
                }
            }
            else
            {
                // Any type not tested above shows the label in its original color.
                ShowDamageTypeIcon(prediction.DamageType);
                _predictionsLabel.enabled = true;
                _predictionsLabel.color = _originalColor;
            }

            // The widget is activated for every prediction type.
            _predictionWidget.SetActive(true);
        }

        private void DisableEverything()
        {
            // Only the enabled flags are changed here, and neither widget GameObject is
            // deactivated.
            _predictionsLabel.enabled = false;
            _decimateIcon.enabled = false;
            _attackIcon.enabled = false;
            _highgroundIcon.enabled = false;
            _debuffIcon.enabled = false;
            if (_healIcon != null) {
                _healIcon.enabled = false;
            }
        }
    }
}
