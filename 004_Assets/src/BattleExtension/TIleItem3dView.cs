/*
 * Wraps a tile item's mesh object. Animate and Fail set the Start and Fail booleans on its
 * Animator, Destroy destroys the object, and GetRootTransform returns its transform.
 */
using UnityEngine;

namespace BattleExtension
{
    public class TIleItem3dView
    {

        public TIleItem3dView(GameObject mesh)
        {
            _mesh = mesh;
        }

        public void Animate()
        {
            var animator = _mesh.GetComponent<Animator>();
            animator.SetBool("Start", true);
        }

        public void Fail()
        {
            var animator = _mesh.GetComponent<Animator>();
            animator.SetBool("Fail", true);
        }

        public Transform GetRootTransform()
        {
            return _mesh.gameObject.transform;
        }

        public void Destroy()
        {
            GameObject.Destroy(_mesh);
        }

        private GameObject _mesh;
    }
}
