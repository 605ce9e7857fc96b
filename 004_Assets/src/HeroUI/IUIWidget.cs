/*
 * Minimal widget contract: anything implementing it is released through Dispose.
 */
using UnityEngine;


namespace HeroUI
{
    public interface IUIWidget
    {
        void Dispose();
    }
}
