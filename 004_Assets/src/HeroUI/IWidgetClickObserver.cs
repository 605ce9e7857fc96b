/*
 * Generic click callback that receives the clicked widget of type T.
 */
using UnityEngine;

namespace HeroUI
{
    public interface IWidgetClickObserver<T>
	{
		void HandleOnClicked(T widget);
	}
}
