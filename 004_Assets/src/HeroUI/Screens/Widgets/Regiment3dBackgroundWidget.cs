/*
 * Shows one regiment model in a 3D backdrop. PositionModels parents the given model under
 * RegimentSpawn, moves WidgetRoot to the requested world position, puts the model and
 * RegimentSpawn's hierarchy on layer 12, and activates them. Clear destroys whatever sits under
 * RegimentSpawn.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
namespace HeroUI.Screens.Widgets
{
    public class Regiment3dBackgroundWidget : MonoBehaviour
    {
        public string RegimentClass;
        public Transform RegimentSpawn;
        public SpringRotateWidget WidgetRoot;
        public Transform CameraPos;

        private void ClearRegiment()
        {
                // Destroy is deferred until the end of the frame, so childCount and the child
                // indices stay stable while this loop runs.
                for (var i = 0; i < RegimentSpawn.childCount; i++)
                    Destroy (RegimentSpawn.GetChild (i).gameObject);
        }

        public void Clear()
        {
            ClearRegiment();
        }

        private void SetLayerToAll(GameObject go, int layerNumber)
        {
            foreach (Transform currentChild in go.GetComponentsInChildren<Transform>(true))
            {
                currentChild.gameObject.layer = layerNumber;
            }
        }
        
        private void AdjustObject(GameObject go)
        {
            var WidgetParent = go.transform.parent.gameObject;

            SetLayerToAll(go, 12);
            SetLayerToAll(WidgetParent, 12);
            WidgetParent.SetActive (true);
            go.SetActive (true);
            go.transform.rotation = new Quaternion ();
        }

        
        /// <summary>
        /// Parenting must come before AdjustObject, which reads the model's parent to find
        /// RegimentSpawn. Passing false keeps the model's local position, rotation and scale.
        /// </summary>
        public void PositionModels(GameObject regimentModel, Vector3 modelPosition3d)
        {
            gameObject.SetActive(true);
            regimentModel.transform.SetParent(RegimentSpawn, false);
            WidgetRoot.transform.position = modelPosition3d;
            AdjustObject(regimentModel.gameObject);

            regimentModel.transform.parent.rotation = new Quaternion();
        }
    }
}
