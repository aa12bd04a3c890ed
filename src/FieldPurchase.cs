/*
 * Shows a shared buy-field button while the player stands near this object and buys the field when
 * this object is pressed; purchase subtracts cost through LevelController and, on success, hides
 * the button and deactivates this object.
 */
using UnityEngine;

public class FieldPurchase : MonoBehaviour
{
	public GameObject LevelController;
	public LevelController LCS;

	public bool field2;
	public bool field3;
	/// <summary>
	/// True when this instance turned the shared button on, so only it turns the button off again.
	/// </summary>
	public bool iset = false;
	public bool held;
	public bool pressed;

	public float cost;

	private void Start()
	{

		this.LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = this.LevelController.GetComponent<LevelController>();

		if (field2 || field3)
		{
			renderer.enabled = true;
		}
	}

	private void Update()
	{
		// Shown within 2 units and hidden beyond 3, so small movements near the edge do not make
		// it flicker.
		if (LCS.settings_menu.activeSelf == false && LCS.button_buyfield.activeSelf == false &&
		    Vector3.Distance(LCS.player.transform.position, transform.position) < 2)
		{
			LCS.button_buyfield.SetActive(true);
			iset = true;
			// The cost is formatted with no decimal digits.
			LCS.button_buyfield.transform.Find("BuyFieldButton").Find("Label").GetComponent<UILabel>().text = 
				"Buy Field - $" + (cost).ToString("0.");
		}
		else if (iset && Vector3.Distance(LCS.player.transform.position, transform.position) > 3)
		{
			LCS.button_buyfield.SetActive(false);
			iset = false;
		}
		if (field2 || field3)
		{
			renderer.enabled = true;
		}

		// pressed comes from OnPress; held makes one press buy once until it is released.
		if (pressed && !held)
		{
			held = true;
			purchase();
		}
		if (held && !pressed)
		{
			held = false;
		}

	}
	public void purchase()
	{
		if (LCS.SubtractMoney(cost))
		{
			LCS.button_buyfield.SetActive(false);
			iset = false;
			LCS.ShowMessage("Field Purchased");
			gameObject.SetActive(false);
		}
		else
		{
			LCS.ShowMessage("Not Enough Money");
		}
	}

	private void OnPress(bool isDown)
	{
		pressed = isDown;
	}

	/// <summary>
	/// Clears the press state so a later re-enable does not count an old press.
	/// </summary>
	void OnDisable()
	{
		pressed = false;
	}
}
