/*
 * On phones only, enlarges the dialog through its UIStretch and shifts the optional title and
 * buttons to suit the bigger panel, once at Awake; other devices keep the layout as built.
 */
using UnityEngine;

[System.Serializable]
public class StretchAsNeeded : MonoBehaviour{

	public UILabel titleLabel;
	public UIWidget purchaseButton;
	public UIWidget purchaseAllButton;
	public UIWidget cancelButton;
	public bool square;
		
	public virtual void Awake (){
		if(Locks.device == Device.iPhone
		|| Locks.device == Device.AndroidPhone){
	
			var stretch = (UIStretch)GetComponent(typeof(UIStretch));
			if(square)stretch.relativeSize = new Vector2(0.72f,0.72f);
			else stretch.relativeSize = new Vector2(0.72f,0.9f);
			stretch.enabled = true;

			if(titleLabel != null)titleLabel.fontSize = 64;
			
			// Each button is pulled in by sidesMove on both sides and raised by a multiple of
			// moveDelta that grows from cancel to purchaseAll to purchase; purchase's top rises 39
			// and its bottom 26, making it 13 taller.
			var moveDelta = 13;
			var sidesMove = 37;
			if(cancelButton != null){
				cancelButton.topAnchor.absolute += moveDelta;
				cancelButton.leftAnchor.absolute += sidesMove;
				cancelButton.rightAnchor.absolute -= sidesMove;
			}
			if(purchaseAllButton != null){
				purchaseAllButton.bottomAnchor.absolute += moveDelta*1;
				purchaseAllButton.topAnchor.absolute += moveDelta*2;
				purchaseAllButton.leftAnchor.absolute += sidesMove;
				purchaseAllButton.rightAnchor.absolute -= sidesMove;
			}
			if(purchaseButton != null){
				purchaseButton.bottomAnchor.absolute += moveDelta*2;
				purchaseButton.topAnchor.absolute += moveDelta*3;
				purchaseButton.leftAnchor.absolute += sidesMove;
				purchaseButton.rightAnchor.absolute -= sidesMove;
			}
		}
	}
	
	public virtual void Main (){
	}
}
