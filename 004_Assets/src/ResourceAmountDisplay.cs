/*
 * Keeps a label showing the current amount of one supply type. Awake caches the supply controller,
 * OnEnable subscribes to its change event and refreshes at once, and OnDisable unsubscribes, so
 * enable cycles never stack handlers. If no controller existed at Awake, the label is never
 * written.
 */
using UnityEngine;

public class ResourceAmountDisplay : MonoBehaviour
{
	public string supplyType;

	public UILabel label;

	private SupplyController _supplyController = null;

	void Awake()
	{
		if ((GameFlowManager._Instance != null) && (GameFlowManager._SupplyController != null))
		{
			_supplyController = GameFlowManager._SupplyController;
		}
	}

	void OnEnable()
	{
        Hook();
	}

    void OnDisable()
    {
        UnHook();
    }

    private void Hook()
    {
        if (_supplyController != null)
        {
            _supplyController._OnSupplyChange += UpdateResource;

            UpdateResource(string.Empty, 0);
        }
    }

    private void UnHook()
    {
        if (_supplyController != null)
        {
            _supplyController._OnSupplyChange -= UpdateResource;
        }
    }

    private void UpdateResource(string type, int amount)
	{
		// Ignores the event arguments and always reads the configured supplyType.
		int resource = _supplyController.GetAmountOfSupply(supplyType);
		label.text = resource.ToString();
	}
}
