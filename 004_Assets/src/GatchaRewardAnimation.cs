using UnityEngine;

// The rewards flying out of an opened chest to their places: one place per reward, taken from the middle of the row.
public class GatchaRewardAnimation : MonoBehaviour
{
    public Transform[] RewardPlaces;

    // Shows the places for this many rewards and gives the index of the first one.
    public int ConfigureAmount(int amount)
    {
        // Centres the run of rewards. With 5 places and 3 rewards the start is 1, so places 1 to 3
        // show. More rewards than places gives a start of 0 and shows every place.
        var startingIndex = Mathf.Max(0, (RewardPlaces.Length - amount) / 2);
        for (var i = 0; i < RewardPlaces.Length; i++)
        {
            RewardPlaces[i].gameObject.SetActive(i >= startingIndex && i < startingIndex + amount);
        }
        return startingIndex;
    }
}
