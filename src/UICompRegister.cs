/*
 * Wires the UI widgets under one root object to typed callbacks, with at most one register per
 * layer. Start claims the object's layer in the static UICompRegisterList and walks the whole
 * child hierarchy depth first. On the way it picks up the UI camera and the UIWindow objects, and
 * subscribes its private handlers to each widget whose name starts with a kind name and an
 * underscore. When an event fires, the handler parses the kind from the object's name again and
 * forwards it to the delegate a caller installed through the matching Set...Delegate method. The
 * static UIWindow.UIWindows table, shared with UIWindow, is filled here and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UICompRegister : MonoBehaviour {
	/// <summary>
	/// Widget kinds, matched against the first underscore-separated segment of a GameObject name
	/// after upper-casing it, so "button_Ok" means BUTTON. INVALID is the result when nothing
	/// matches. CHECKBOX is carried by UIToggle, and PROGRESSBAR and SLIDER both by UISlider, where
	/// only the name tells them apart. POPUPLIST, POPUPMENU and SCROLLBAR have no branch in the
	/// scanners or in GetUICompKind; they can only come out of the name parsing in
	/// GetUICompKindFromName.
	/// </summary>
	public enum UI_COMP_KIND {
		INVALID,
		LABEL,
		SPRITE,
		BUTTON,
		IMAGEBUTTON,
		CHECKBOX,
		PROGRESSBAR,
		SLIDER,
		INPUT ,
		POPUPLIST ,
		POPUPMENU ,
		SCROLLBAR,
		TEXTURE
	}
	
	/// <summary>
	/// Static registry keyed by layer index (gameObject.layer, 0..31), holding the register that
	/// owns each layer. Being static, it outlives scene loads, which is what lets Start detect a
	/// second copy of a persistent register when a scene that contains it is loaded again.
	/// </summary>
	public static Dictionary<int, UICompRegister> UICompRegisterList = new Dictionary<int, UICompRegister>();
	
	/// <summary>
	/// Static so the screen orientation settings in Start are applied only once per run, by
	/// whichever register first claims a layer, no matter how many registers are created later.
	/// </summary>
	private static bool HAS_NOT_SET_ROTATION = true;
	/// <summary>
	/// When true, the first register for a layer survives scene loads. Any later one on the same
	/// layer destroys its own GameObject in Start and never scans.
	/// </summary>
	public bool PersistAcrossScenes = false;
		
	/// <summary>
	/// Set by the scan to the Camera that sits next to a UICamera whose eventReceiverMask equals
	/// RegisteredForLayer. It stays unchanged if no such camera is found.
	/// </summary>
	public Camera MainCamera;
	/// <summary>
	/// Bit mask with only this register's layer bit set once Start has claimed the layer. The scan
	/// compares each UICamera's eventReceiverMask against it.
	/// </summary>
	public LayerMask RegisteredForLayer = new LayerMask();
	
	#region delegate methods	
	/// <summary>
	/// Caller-installed callbacks, one per kind and event. Each is invoked only by the private
	/// handler for that event, and only when the object's name prefix gives the matching kind and
	/// the object carries the matching component.
	/// </summary>
	private OnLabelHoverDelegate onLabelHoverDelegate;
	private OnLabelPressDelegate onLabelPressDelegate;
	private OnLabelDragDelegate onLabelDragDelegate;
	private OnLabelTooltipDelegate onLabelTooltipDelegate;
	
	private OnSpriteHoverDelegate onSpriteHoverDelegate;
	private OnSpritePressDelegate onSpritePressDelegate;
	private OnSpriteDragDelegate onSpriteDragDelegate;
	private OnSpriteTooltipDelegate onSpriteTooltipDelegate;
	
	private OnButtonClickDelegate onButtonClickDelegate;
	private OnButtonHoverDelegate onButtonHoverDelegate;
	private OnButtonPressDelegate onButtonPressDelegate;
	private OnButtonDragDelegate onButtonDragDelegate;
	private OnButtonTooltipDelegate onButtonTooltipDelegate;
	
	private OnImageButtonClickDelegate onImageButtonClickDelegate;
	private OnImageButtonHoverDelegate onImageButtonHoverDelegate;
	private OnImageButtonPressDelegate onImageButtonPressDelegate;
	private OnImageButtonDragDelegate onImageButtonDragDelegate;
	private OnImageButtonTooltipDelegate onImageButtonTooltipDelegate;	
	
	private OnCheckboxClickDelegate onCheckboxClickDelegate;
	private OnCheckboxSelectDelegate onCheckboxSelectDelegate;
	private OnCheckboxTooltipDelegate onCheckboxTooltipDelegate;
	
	private OnProgressbarPressDelegate onProgressbarPressDelegate;
	private OnProgressbarTooltipDelegate onProgressbarTooltipDelegate;
	
	private OnSliderPressDelegate onSliderPressDelegate;
	private OnSliderTooltipDelegate onSliderTooltipDelegate;
	
	private OnInputPressDelegate onInputPressDelegate;
	private OnInputInputDelegate onInputInputDelegate;
	private OnInputTooltipDelegate onInputTooltipDelegate;
	
	private OnTexturePressDelegate onTexturePressDelegate;
	private OnTextureTooltipDelegate onTextureTooltipDelegate;
	
	#endregion
	
	// Use this for initialization
	void Start () {
		// A persistent register that finds its layer already taken is a duplicate from a reloaded
		// scene. Destroy only takes effect at the end of the frame, so the return is what keeps it
		// from scanning and subscribing handlers in the meantime. Its OnDestroy then sees another
		// instance in the registry and leaves it alone.
		if(PersistAcrossScenes && UICompRegisterList.ContainsKey(gameObject.layer)) {
			Destroy(gameObject);
			return;
		} 
		
		if(UICompRegisterList.ContainsKey(gameObject.layer) == false) {
			// Example: layer 8 gives 1 << 8 = 256. The int converts implicitly to a LayerMask
			// holding just that bit, which is the value camera masks are compared with during the
			// scan.
			RegisteredForLayer = 1 << gameObject.layer; 
			UICompRegisterList[gameObject.layer] = this;	// register this UICompRegister to the gameObject.layer
			if(PersistAcrossScenes) {
				DontDestroyOnLoad(gameObject);
			}
			
			// Allows only the two landscape orientations and hands rotation to the device. This is
			// set once globally, not per layer.
			if(HAS_NOT_SET_ROTATION) {
				Screen.autorotateToLandscapeRight = 
					Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToPortraitUpsideDown = 
					Screen.autorotateToPortrait = false;
				Screen.orientation = ScreenOrientation.AutoRotation;
				HAS_NOT_SET_ROTATION = false;
			}
		} else {
			// A non-persistent register on an already claimed layer only logs here. It is not
			// stored in the registry and RegisteredForLayer keeps whatever value it already had,
			// but it still scans and wires its own children below.
			ZENTATROLogger.Log(GetType().ToString() + "::Start: Try to regiter UICompRegiter for layer:" + 
				LayerMask.LayerToName(gameObject.layer) + " that has been already registerd", 
				ZENTATROLogger.LEVEL.WARNING);
		}
		
		// Runs in both branches except the destroyed-duplicate case. Handlers are subscribed on
		// each widget's UIEventListener, so a widget reached by two scans gets its callbacks
		// twice.
		SearchAndRegisterUIComponents();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Undoes the registration from Start and drops this layer's window table. The persistent path
	/// checks ownership first, because a destroyed duplicate shares the layer with the live
	/// register and must not remove it.
	/// </summary>
	void OnDestroy() {
		if(PersistAcrossScenes) {
			if(UICompRegisterList.ContainsKey(gameObject.layer) == true) {
				if(UICompRegisterList[gameObject.layer] == this) {
					UICompRegisterList.Remove(gameObject.layer);
				} else {
					// Another instance owns the layer. Returning early also keeps that owner's
					// window table from being cleared.
					return; 	// don't do anything
				}
			} else {
				ZENTATROLogger.Log("UICompRegister with layer " + 
					LayerMask.LayerToName(gameObject.layer) + " and Name " + 
					gameObject.name + " hasn't been registered before", 
					ZENTATROLogger.LEVEL.WARNING);
				return;
			}
		} else {
			// The non-persistent path removes the layer entry without checking which instance it
			// holds. Remove on a missing key simply does nothing.
			UICompRegisterList.Remove(gameObject.layer);
		}
		
		// Clears and removes the whole name-to-window table for this layer, so every window found
		// by any scan on this layer is forgotten together.
		if(UIWindow.UIWindows.ContainsKey(gameObject.layer)) {
			UIWindow.UIWindows[gameObject.layer].Clear();
			UIWindow.UIWindows.Remove(gameObject.layer);
		}
	}
	
	/// <summary>
	/// Returns null when no register has claimed the layer, for example before the owning
	/// register's Start has run.
	/// </summary>
	public static UICompRegister GetUICompRegisterForLayer(int layerValue) {
		if(UICompRegisterList.ContainsKey(layerValue) == false) {
			return null;
		}
		
		return UICompRegisterList[layerValue];
	}
	
	public static UICompRegister GetUICompRegisterForLayer(GameObject target) {
		// Looks up by the GameObject's current layer, so a target moved to another layer resolves
		// to that layer's register.
		return GetUICompRegisterForLayer(target.layer);
	}
	
	#region private helper methods
	/// <summary>
	/// Scans every descendant of this object, in the order GetAllChildren returns them. Each object
	/// is checked against one kind after another, and the first match whose name prefix fits wires
	/// it and moves on. An object carrying both UISprite and UIButton and named "Button_Ok" fails
	/// the sprite test on its name and is wired as a button. A name needs at least two segments, so
	/// "Button" alone is skipped while "Button_Ok" is wired.
	/// </summary>
	private void SearchAndRegisterUIComponents() {
        GameObject[] allChildrenObjs = GetAllChildren();
        string[] eventObjMatch = null;
        string uiCompName = string.Empty;
		
		// Creates this layer's window table on first use. Later code indexes it directly and would
		// throw without it.
		if(UIWindow.UIWindows.ContainsKey(gameObject.layer) == false) {
			UIWindow.UIWindows[gameObject.layer] = new Dictionary<string, GameObject>();
		}		
		
		// The window whose subtree is currently being walked. Because the list is depth first, a
		// window's descendants follow it directly. Example: Win, Win/Button_A, Other/Label_B
		// attaches Button_A to Win, then clears currentWindow at Label_B because it lies outside
		// Win.
		UIWindow currentWindow = null;
		for(int i=0; i<allChildrenObjs.Length; i++) {
			eventObjMatch = null;
			uiCompName = string.Empty;
			
			// find the camera
			UICamera cam = allChildrenObjs[i].GetComponent<UICamera>();
			// Only a UICamera listening on exactly this register's layer mask counts. The object
			// is treated as a camera and nothing else on it is checked.
			if(null != cam && cam.eventReceiverMask == RegisteredForLayer) {
				MainCamera = allChildrenObjs[i].GetComponent<Camera>();
				continue;
			}
			
			UIWindow window = allChildrenObjs[i].GetComponent<UIWindow>();
			if(null != window) {
				// clear currentWindow and register
				currentWindow = null;
				if(false == UIWindow.UIWindows[gameObject.layer].ContainsKey(window.name)) {
					currentWindow = window;
					UIWindow.UIWindows[gameObject.layer][window.name] = window.gameObject;
				}
				continue;
			}
			
			// find the UI components between multiple windows
			UILabel lbl = (UILabel)allChildrenObjs[i].GetComponent<UILabel>();
			if(null != lbl) {
				// The window is dropped as soon as a widget lies outside it, even when the
				// widget's name does not match. It stays null until the next UIWindow object
				// appears in the list.
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(lbl.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.LABEL.ToString();
				// Split on '_' always returns at least one element, so index 0 is safe. ToUpper
				// makes the prefix case-insensitive against the enum name.
				eventObjMatch = lbl.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.LABEL, lbl);
					}
					
					// Each event goes to a shared handler that works out the kind from the name
					// again when it fires. Labels get hover, press, drag and tooltip, but no
					// click.
					UIEventListener.Get(lbl.gameObject).onHover += OnHover;
			        UIEventListener.Get(lbl.gameObject).onPress += OnPress;
			        UIEventListener.Get(lbl.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(lbl.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UISprite sprite = (UISprite)allChildrenObjs[i].GetComponent<UISprite>();
			if(null != sprite) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(sprite.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.SPRITE.ToString();
				eventObjMatch = sprite.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.SPRITE, sprite);
					}
					
					UIEventListener.Get(sprite.gameObject).onHover += OnHover;
			        UIEventListener.Get(sprite.gameObject).onPress += OnPress;
			        UIEventListener.Get(sprite.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(sprite.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UIButton btn = (UIButton)allChildrenObjs[i].GetComponent<UIButton>();
			if(null != btn) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(btn.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.BUTTON.ToString();
				eventObjMatch = btn.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.BUTTON, btn);
					}
					
					UIEventListener.Get(btn.gameObject).onHover += OnHover;
			        UIEventListener.Get(btn.gameObject).onPress += OnPress;
			        UIEventListener.Get(btn.gameObject).onClick += OnClick;
			        UIEventListener.Get(btn.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(btn.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UIImageButton imgBtn = (UIImageButton)allChildrenObjs[i].GetComponent<UIImageButton>();
			if(null != imgBtn) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(imgBtn.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.IMAGEBUTTON.ToString();
				eventObjMatch = imgBtn.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.IMAGEBUTTON, imgBtn);
					}
					
					UIEventListener.Get(imgBtn.gameObject).onHover += OnHover;
			        UIEventListener.Get(imgBtn.gameObject).onPress += OnPress;
			        UIEventListener.Get(imgBtn.gameObject).onClick += OnClick;
			        UIEventListener.Get(imgBtn.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(imgBtn.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// buttons are done, register the UIToggle now
			UIToggle toggle = (UIToggle)allChildrenObjs[i].GetComponent<UIToggle>();
			if(null != toggle) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(toggle.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.CHECKBOX.ToString();
				eventObjMatch = toggle.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.CHECKBOX, toggle);
					}
					
			        // Toggles get click, select and tooltip, but no hover, press or drag.
			        UIEventListener.Get(toggle.gameObject).onClick += OnClick;
			        UIEventListener.Get(toggle.gameObject).onSelect += OnSelect;
			        UIEventListener.Get(toggle.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// OK, it's not a button... check for progress bars
			UISlider slider = (UISlider)allChildrenObjs[i].GetComponent<UISlider>();
			if(null != slider) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(slider.transform)) {
					currentWindow = null;
				}
				
				// A UISlider whose name starts with "ProgressBar_" ends here. Any other UISlider
				// falls through to the slider test below, which differs only in the kind it
				// checks.
				uiCompName = UICompRegister.UI_COMP_KIND.PROGRESSBAR.ToString();
				eventObjMatch = slider.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.PROGRESSBAR, slider);
					}
					
					UIEventListener.Get(slider.gameObject).onPress += OnPress;
			        UIEventListener.Get(slider.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// check for sliders
			if(null != slider) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(slider.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.SLIDER.ToString();
				eventObjMatch = slider.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.SLIDER, slider);
					}
					
					UIEventListener.Get(slider.gameObject).onPress += OnPress;
			        UIEventListener.Get(slider.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// check for inputs
			UIInput uiInput = (UIInput)allChildrenObjs[i].GetComponent<UIInput>();
			if(null != uiInput) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(uiInput.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.INPUT.ToString();
				eventObjMatch = uiInput.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.INPUT, uiInput);
					}
					
					UIEventListener.Get(uiInput.gameObject).onPress += OnPress;
					// OnInput is subscribed here like the other handlers.
					UIEventListener.Get(uiInput.gameObject).onInput += OnInput;
			        UIEventListener.Get(uiInput.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// Last kind tested, so there is no continue: the loop moves on to the next object
			// either way.
			UITexture tex = (UITexture)allChildrenObjs[i].GetComponent<UITexture>();
			if(null != tex) {
				if(null != currentWindow && false == currentWindow.IsChildOfThisWindow(tex.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.TEXTURE.ToString();
				eventObjMatch = tex.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.TEXTURE, tex);
					}
					
					UIEventListener.Get(tex.gameObject).onPress += OnPress;
			        UIEventListener.Get(tex.gameObject).onTooltip += OnTooltip;
				}
			}
		}
	}
	
	/// <summary>
	/// search and register UI components for a UIWindow. If register window only is true, don't search for
	/// the children UI components
	/// </summary>
	/// <param name="forWindow">
	/// A <see cref="UIWindow"/>
	/// </param>
	/// <param name="registerWindowOnly">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void SearchAndRegisterUIComponents(UIWindow forWindow, bool registerWindowOnly = false) {
		List<GameObject> resultList = new List<GameObject>();
		// GetAllChildren fills the list it is given and returns that same list, so the assignment
		// only keeps the same reference.
		resultList = GetAllChildren(resultList, forWindow.transform);
		
        GameObject[] allChildrenObjs = resultList.ToArray();
        string[] eventObjMatch = null;
        string uiCompName = string.Empty;
		
		if(UIWindow.UIWindows.ContainsKey(gameObject.layer) == false) {
			UIWindow.UIWindows[gameObject.layer] = new Dictionary<string, GameObject>();
		}		
		
		if(false == UIWindow.UIWindows[gameObject.layer].ContainsKey(forWindow.name)) {
			UIWindow.UIWindows[gameObject.layer][forWindow.name] = forWindow.gameObject;
		}
		
		if(registerWindowOnly) {
			return;
		}
			 		
		// Starts out attached to forWindow rather than null. Widgets are registered with it until
		// one is found outside its subtree, after which the rest are wired for events only.
		UIWindow currentWindow = forWindow;
		for(int i=0; i<allChildrenObjs.Length; i++) {
			eventObjMatch = null;
			uiCompName = string.Empty;
			
			UILabel lbl = (UILabel)allChildrenObjs[i].GetComponent<UILabel>();
			if(null != lbl) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(lbl.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.LABEL.ToString();
				eventObjMatch = lbl.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.LABEL, lbl);
					}
					
					UIEventListener.Get(lbl.gameObject).onHover += OnHover;
			        UIEventListener.Get(lbl.gameObject).onPress += OnPress;
			        UIEventListener.Get(lbl.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(lbl.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UISprite sprite = (UISprite)allChildrenObjs[i].GetComponent<UISprite>();
			if(null != sprite) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(sprite.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.SPRITE.ToString();
				eventObjMatch = sprite.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.SPRITE, sprite);
					}
					
					UIEventListener.Get(sprite.gameObject).onHover += OnHover;
			        UIEventListener.Get(sprite.gameObject).onPress += OnPress;
			        UIEventListener.Get(sprite.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(sprite.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UIButton btn = (UIButton)allChildrenObjs[i].GetComponent<UIButton>();
			if(null != btn) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(btn.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.BUTTON.ToString();
				eventObjMatch = btn.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.BUTTON, btn);
					}
					
					UIEventListener.Get(btn.gameObject).onHover += OnHover;
			        UIEventListener.Get(btn.gameObject).onPress += OnPress;
			        UIEventListener.Get(btn.gameObject).onClick += OnClick;
			        UIEventListener.Get(btn.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(btn.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UIImageButton imgBtn = (UIImageButton)allChildrenObjs[i].GetComponent<UIImageButton>();
			if(null != imgBtn) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(imgBtn.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.IMAGEBUTTON.ToString();
				eventObjMatch = imgBtn.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.IMAGEBUTTON, imgBtn);
					}
					
					UIEventListener.Get(imgBtn.gameObject).onHover += OnHover;
			        UIEventListener.Get(imgBtn.gameObject).onPress += OnPress;
			        UIEventListener.Get(imgBtn.gameObject).onClick += OnClick;
			        UIEventListener.Get(imgBtn.gameObject).onDrag += OnDrag;
			        UIEventListener.Get(imgBtn.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// buttons are done, register the UIToggle now
			UIToggle toggle = (UIToggle)allChildrenObjs[i].GetComponent<UIToggle>();
			if(null != toggle) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(toggle.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.CHECKBOX.ToString();
				eventObjMatch = toggle.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.CHECKBOX, toggle);
					}
					
			        UIEventListener.Get(toggle.gameObject).onClick += OnClick;
			        UIEventListener.Get(toggle.gameObject).onSelect += OnSelect;
			        UIEventListener.Get(toggle.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// OK, it's not a button... check for progress bars
			UISlider slider = (UISlider)allChildrenObjs[i].GetComponent<UISlider>();
			if(null != slider) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(slider.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.PROGRESSBAR.ToString();
				eventObjMatch = slider.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.PROGRESSBAR, slider);
					}
					
					UIEventListener.Get(slider.gameObject).onPress += OnPress;
			        UIEventListener.Get(slider.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// check for sliders
			if(null != slider) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(slider.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.SLIDER.ToString();
				eventObjMatch = slider.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.SLIDER, slider);
					}
					
					UIEventListener.Get(slider.gameObject).onPress += OnPress;
			        UIEventListener.Get(slider.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			// check for inputs
			UIInput uiInput = (UIInput)allChildrenObjs[i].GetComponent<UIInput>();
			if(null != uiInput) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(uiInput.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.INPUT.ToString();
				eventObjMatch = uiInput.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.INPUT, uiInput);
					}
					
					UIEventListener.Get(uiInput.gameObject).onPress += OnPress;
					UIEventListener.Get(uiInput.gameObject).onInput += OnInput;
			        UIEventListener.Get(uiInput.gameObject).onTooltip += OnTooltip;
					continue;
				}
			}
			
			UITexture tex = (UITexture)allChildrenObjs[i].GetComponent<UITexture>();
			if(null != tex) {
				if(null != currentWindow && 
					false == currentWindow.IsChildOfThisWindow(tex.transform)) {
					currentWindow = null;
				}
				
				uiCompName = UICompRegister.UI_COMP_KIND.TEXTURE.ToString();
				eventObjMatch = tex.name.Split('_');
				if(eventObjMatch.Length > 1 && 
					String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
					if(null != currentWindow) {
						currentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.TEXTURE, tex);
					}
					
					UIEventListener.Get(tex.gameObject).onPress += OnPress;
			        UIEventListener.Get(tex.gameObject).onTooltip += OnTooltip;
				}
			}
		}
	}
	
	/// <summary>
	/// for that depended UI components that need special setting(s), we need to call this function
	/// when the objects found
	/// </summary>
	/// <param name='sprite'>
	/// Sprite.
	/// </param>
	public void RegisterUISprite(UISprite sprite) {
		if(null != sprite) {
			string uiCompName = UICompRegister.UI_COMP_KIND.SPRITE.ToString();
			string[] eventObjMatch = sprite.name.Split('_');
			if(eventObjMatch.Length > 1 && 
				String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
				UIWindow parentWindow = UIWindow.FindParentUIWindow(sprite.transform);
				if(null != parentWindow) {
					parentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.SPRITE, sprite);
				}
				
				UIEventListener.Get(sprite.gameObject).onHover += OnHover;
		        UIEventListener.Get(sprite.gameObject).onPress += OnPress;
		        UIEventListener.Get(sprite.gameObject).onClick += OnClick;
		        UIEventListener.Get(sprite.gameObject).onDrag += OnDrag;
		        UIEventListener.Get(sprite.gameObject).onTooltip += OnTooltip;
			}
		}
	}
	
	/// <summary>
	/// for that depended UI components that need special setting(s), we need to call this function
	/// when the objects found
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	public void RegisterUIButton(UIButton button) {
		if(null != button) {
			string uiCompName = UICompRegister.UI_COMP_KIND.BUTTON.ToString();
			string[] eventObjMatch = button.name.Split('_');
			if(eventObjMatch.Length > 1 && 
				String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
				UIWindow parentWindow = UIWindow.FindParentUIWindow(button.transform);
				if(null != parentWindow) {
					parentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.BUTTON, button);
				}
				
				UIEventListener.Get(button.gameObject).onHover += OnHover;
		        UIEventListener.Get(button.gameObject).onPress += OnPress;
		        UIEventListener.Get(button.gameObject).onClick += OnClick;
		        UIEventListener.Get(button.gameObject).onDrag += OnDrag;
		        UIEventListener.Get(button.gameObject).onTooltip += OnTooltip;
			}
		}
	}
	
	/// <summary>
	/// for that depended UI components that need special setting(s), we need to call this function
	/// when the objects found
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	public void RegisterUIImageButton(UIImageButton button) {
		if(null != button) {
			string uiCompName = UICompRegister.UI_COMP_KIND.IMAGEBUTTON.ToString();
			string[] eventObjMatch = button.name.Split('_');
			if(eventObjMatch.Length > 1 && 
				String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
				UIWindow parentWindow = UIWindow.FindParentUIWindow(button.transform);
				if(null != parentWindow) {
					parentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.IMAGEBUTTON, button);
				}
				
				UIEventListener.Get(button.gameObject).onHover += OnHover;
		        UIEventListener.Get(button.gameObject).onPress += OnPress;
		        UIEventListener.Get(button.gameObject).onClick += OnClick;
		        UIEventListener.Get(button.gameObject).onDrag += OnDrag;
		        UIEventListener.Get(button.gameObject).onTooltip += OnTooltip;
			}
		}
	}
	
	/// <summary>
	/// for that depended UI components that need special setting(s), we need to call this function
	/// when the objects found
	/// </summary>
	/// <param name='checkbox'>
	/// Checkbox.
	/// </param>
	public void RegisterUICheckbox(UIToggle checkbox) {
		if(null != checkbox) {
			string uiCompName = UICompRegister.UI_COMP_KIND.CHECKBOX.ToString();
			string[] eventObjMatch = checkbox.name.Split('_');
			if(eventObjMatch.Length > 1 && 
				String.Equals(eventObjMatch[0].ToUpper(), uiCompName)) {
				UIWindow parentWindow = UIWindow.FindParentUIWindow(checkbox.transform);
				if(null != parentWindow) {
					parentWindow.RegisterUIComp(UICompRegister.UI_COMP_KIND.CHECKBOX, checkbox);
				}
				
		        UIEventListener.Get(checkbox.gameObject).onClick += OnClick;
		        UIEventListener.Get(checkbox.gameObject).onSelect += OnSelect;
		        UIEventListener.Get(checkbox.gameObject).onTooltip += OnTooltip;
			}
		}
	}
	
	#region obtain UI tool components recursive methods
	/// <summary>
	/// Returns every descendant of this object in depth-first pre-order, leaving the object itself
	/// out.
	/// </summary>
	private GameObject[] GetAllChildren() {
		List<GameObject> result = new List<GameObject>();
		return GetAllChildren(result, transform).ToArray();
	}
	
	/// <summary>
	/// Transform enumeration yields direct children in sibling order, and each child is added
	/// before its own children. Example: root with children A (A1, A2) and B gives A, A1, A2, B.
	/// The same list instance is passed down and returned, so nothing is copied.
	/// </summary>
	private List<GameObject> GetAllChildren(List<GameObject> childrenList, Transform parent) {
		foreach(Transform currentChild in parent) {
			childrenList.Add(currentChild.gameObject);
			childrenList = GetAllChildren(childrenList, currentChild);
		}
		
		return childrenList;
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Does nothing when the scan found no camera listening on this layer.
	/// </summary>
	public void EnableUICamera(bool enable) {
		if(null == MainCamera) {
			return;
		}
		
		MainCamera.enabled = enable;
	}
	
	#region delegate methods
	/// <summary>
	/// Every setter removes the method before adding it, so installing the same method again leaves
	/// one copy in the chain rather than firing it twice. Different methods accumulate and are
	/// invoked in the order they were added.
	/// </summary>
	public void SetOnLabelHoverDelegate(OnLabelHoverDelegate delegateMethod) {
		onLabelHoverDelegate -= delegateMethod;
		onLabelHoverDelegate += delegateMethod;
	}
	
	public void SetOnLabelPressDelegate(OnLabelPressDelegate delegateMethod) {
		onLabelPressDelegate -= delegateMethod;
		onLabelPressDelegate += delegateMethod;
	}
	
	public void SetOnLabelDragDelegate(OnLabelDragDelegate delegateMethod) {
		onLabelDragDelegate -= delegateMethod;
		onLabelDragDelegate += delegateMethod;
	}
	
	public void SetOnLabelTooltipDelegate(OnLabelTooltipDelegate delegateMethod) {
		onLabelTooltipDelegate -= delegateMethod;
		onLabelTooltipDelegate += delegateMethod;
	}
	
	public void SetOnSpriteHoverDelegate(OnSpriteHoverDelegate delegateMethod) {
		onSpriteHoverDelegate -= delegateMethod;
		onSpriteHoverDelegate += delegateMethod;
	}
	
	public void SetOnSpritePressDelegate(OnSpritePressDelegate delegateMethod) {
		onSpritePressDelegate -= delegateMethod;
		onSpritePressDelegate += delegateMethod;
	}
	
	public void SetOnSpriteDragDelegate(OnSpriteDragDelegate delegateMethod) {
		onSpriteDragDelegate -= delegateMethod;
		onSpriteDragDelegate += delegateMethod;
	}
	
	public void SetOnSpriteTooltipDelegate(OnSpriteTooltipDelegate delegateMethod) {
		onSpriteTooltipDelegate -= delegateMethod;
		onSpriteTooltipDelegate += delegateMethod;
	}
	
	public void SetOnButtonHoverDelegate(OnButtonHoverDelegate delegateMethod) {
		onButtonHoverDelegate -= delegateMethod;
		onButtonHoverDelegate += delegateMethod;
	}
	
	public void SetOnButtonClickDelegate(OnButtonClickDelegate delegateMethod) {
		onButtonClickDelegate -= delegateMethod;
		onButtonClickDelegate += delegateMethod;
	}
	
	public void SetOnButtonPressDelegate(OnButtonPressDelegate delegateMethod) {
		onButtonPressDelegate -= delegateMethod;
		onButtonPressDelegate += delegateMethod;
	}
		
	public void SetOnButtonDragDelegate(OnButtonDragDelegate delegateMethod) {
		onButtonDragDelegate -= delegateMethod;
		onButtonDragDelegate += delegateMethod;
	}
	
	public void SetOnButtonTooltipDelegate(OnButtonTooltipDelegate delegateMethod) {
		onButtonTooltipDelegate -= delegateMethod;
		onButtonTooltipDelegate += delegateMethod;
	}
	
	public void SetOnImageButtonHoverDelegate(OnImageButtonHoverDelegate delegateMethod) {
		onImageButtonHoverDelegate -= delegateMethod;
		onImageButtonHoverDelegate += delegateMethod;
	}
	
	public void SetOnImageButtonClickDelegate(OnImageButtonClickDelegate delegateMethod) {
		onImageButtonClickDelegate -= delegateMethod;
		onImageButtonClickDelegate += delegateMethod;
	}
	
	public void SetOnImageButtonPressDelegate(OnImageButtonPressDelegate delegateMethod) {
		onImageButtonPressDelegate -= delegateMethod;
		onImageButtonPressDelegate += delegateMethod;
	}
	
	public void SetOnImageButtonDragDelegate(OnImageButtonDragDelegate delegateMethod) {
		onImageButtonDragDelegate -= delegateMethod;
		onImageButtonDragDelegate += delegateMethod;
	}
	
	public void SetOnImageButtonTooltipDelegate(OnImageButtonTooltipDelegate delegateMethod) {
		onImageButtonTooltipDelegate -= delegateMethod;
		onImageButtonTooltipDelegate += delegateMethod;
	}
	
	public void SetOnCheckboxClickDelegate(OnCheckboxClickDelegate delegateMethod) {
		onCheckboxClickDelegate -= delegateMethod;
		onCheckboxClickDelegate += delegateMethod;
	}
	
	public void SetOnCheckboxSelectDelegate(OnCheckboxSelectDelegate delegateMethod) {
		onCheckboxSelectDelegate -= delegateMethod;
		onCheckboxSelectDelegate += delegateMethod;
	}
	
	public void SetOnCheckboxTooltipDelegate(OnCheckboxTooltipDelegate delegateMethod) {
		onCheckboxTooltipDelegate -= delegateMethod;
		onCheckboxTooltipDelegate += delegateMethod;
	}
	
	public void SetOnProgressbarPressDelegate(OnProgressbarPressDelegate delegateMethod) {
		onProgressbarPressDelegate -= delegateMethod;
		onProgressbarPressDelegate += delegateMethod;
	}
	
	public void SetOnProgressbarTooltipDelegate(OnProgressbarTooltipDelegate delegateMethod) {
		onProgressbarTooltipDelegate -= delegateMethod;
		onProgressbarTooltipDelegate += delegateMethod;
	}
	
	public void SetOnSliderPressDelegate(OnSliderPressDelegate delegateMethod) {
		onSliderPressDelegate -= delegateMethod;
		onSliderPressDelegate += delegateMethod;
	}
	
	public void SetOnSliderTooltipDelegate(OnSliderTooltipDelegate delegateMethod) {
		onSliderTooltipDelegate -= delegateMethod;
		onSliderTooltipDelegate += delegateMethod;
	}

	public void SetOnInputPressDelegate(OnInputPressDelegate delegateMethod) {
		onInputPressDelegate -= delegateMethod;
		onInputPressDelegate += delegateMethod;
	}
	
	public void SetOnInputInputDelegate(OnInputInputDelegate delegateMethod) {
		onInputInputDelegate -= delegateMethod;
		onInputInputDelegate += delegateMethod;
	}
	
	public void SetOnInputTooltipDelegate(OnInputTooltipDelegate delegateMethod) {
		onInputTooltipDelegate -= delegateMethod;
		onInputTooltipDelegate += delegateMethod;
	}
	
	public void SetOnTexturePressDelegate(OnTexturePressDelegate delegateMethod) {
		onTexturePressDelegate -= delegateMethod;
		onTexturePressDelegate += delegateMethod;
	}
	
	public void SetOnTextureTooltipDelegate(OnTextureTooltipDelegate delegateMethod) {
		onTextureTooltipDelegate -= delegateMethod;
		onTextureTooltipDelegate += delegateMethod;
	}
	#endregion
	
	#region listen events
	/// <summary>
	/// Parses only the text before the first underscore, with no component check and no two-segment
	/// rule, so "Button" alone gives BUTTON. A name starting with "_" has an empty prefix, which
	/// Enum.Parse rejects with ArgumentException; like any unknown prefix, this is logged and
	/// returns INVALID. Each handler calls this on every event it receives.
	/// </summary>
	private UI_COMP_KIND GetUICompKindFromName(GameObject eventObject) {
		UI_COMP_KIND result = UI_COMP_KIND.INVALID;
		string[] eventStr = eventObject.name.Split('_');
		try {
			result = (UICompRegister.UI_COMP_KIND)System.Enum.Parse(typeof(UI_COMP_KIND), eventStr[0].ToUpper());
        } catch (ArgumentException ex) {
            ZENTATROLogger.Log(ex.ToString(), ZENTATROLogger.LEVEL.WARNING);
			result = UI_COMP_KIND.INVALID;
        }
		
		return result;
	}
	
	/// <summary>
	/// The isOver flag is not forwarded: the hover delegates receive only the component, so
	/// entering and leaving both call them the same way.
	/// </summary>
	private void OnHover(GameObject eventObject, bool isOver) {
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UILabel lbl = eventObject.GetComponent<UILabel>();
		if(UI_COMP_KIND.LABEL == currentKind && null != onLabelHoverDelegate && null != lbl) {
			onLabelHoverDelegate(lbl);
		}
		
		UISprite sprite = eventObject.GetComponent<UISprite>();
		if(UI_COMP_KIND.SPRITE == currentKind && null != onSpriteHoverDelegate && null != sprite) {
			onSpriteHoverDelegate(sprite);
		}
		
		UIButton btn = eventObject.GetComponent<UIButton>();
		if(UI_COMP_KIND.BUTTON == currentKind && null != onButtonHoverDelegate && null != btn) {
			onButtonHoverDelegate(btn);
		}
		
		UIImageButton imgBtn = eventObject.GetComponent<UIImageButton>();
		if(UI_COMP_KIND.IMAGEBUTTON == currentKind && null != onImageButtonHoverDelegate && null != imgBtn) {
			onImageButtonHoverDelegate(imgBtn);
		}
	}
	
	/// <summary>
	/// isDown reaches the label, button, image button, input and texture delegates. The sprite,
	/// progress bar and slider delegates are called on both press and release without it. The name
	/// prefix picks one kind, so only one branch can fire per event.
	/// </summary>
	private void OnPress(GameObject eventObject, bool isDown) {
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UILabel lbl = eventObject.GetComponent<UILabel>();
		if(UI_COMP_KIND.LABEL == currentKind && null != onLabelPressDelegate && null != lbl) {
			onLabelPressDelegate(lbl, isDown);
		}
		
		UIButton btn = eventObject.GetComponent<UIButton>();
		if(UI_COMP_KIND.BUTTON == currentKind && null != onButtonPressDelegate && null != btn) {
			onButtonPressDelegate(btn, isDown);
		}
		
		UIImageButton imgBtn = eventObject.GetComponent<UIImageButton>();
		if(UI_COMP_KIND.IMAGEBUTTON == currentKind && null != onImageButtonPressDelegate && null != imgBtn) {
			onImageButtonPressDelegate(imgBtn, isDown);
		}
		
		UISprite sprite = eventObject.GetComponent<UISprite>();
		if(UI_COMP_KIND.SPRITE == currentKind && null != onSpritePressDelegate && null != sprite) {
			onSpritePressDelegate(sprite);
		}
		
		UISlider slider = eventObject.GetComponent<UISlider>();
		// Both kinds use UISlider, so the name prefix alone picks which delegate fires. The else
		// only skips the second test, since a prefix cannot match both.
		if(UI_COMP_KIND.PROGRESSBAR == currentKind && null != onProgressbarPressDelegate && null != slider) {
			onProgressbarPressDelegate(slider);
		} else if(UI_COMP_KIND.SLIDER == currentKind && null != onSliderPressDelegate && null != slider) {
			onSliderPressDelegate(slider);
		}
		
		UIInput input = eventObject.GetComponent<UIInput>();
		if(UI_COMP_KIND.INPUT == currentKind && null != onInputPressDelegate && null != input) {
			onInputPressDelegate(input, isDown);
		}
		
		UITexture tex = eventObject.GetComponent<UITexture>();
		if(UI_COMP_KIND.TEXTURE == currentKind && null != onTexturePressDelegate && null != tex) {
			onTexturePressDelegate(tex, isDown);
		}
	}
	
	private void OnClick(GameObject eventObject) {
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UIButton btn = eventObject.GetComponent<UIButton>();
		if(UI_COMP_KIND.BUTTON == currentKind && null != onButtonClickDelegate && null != btn) {
			onButtonClickDelegate(btn);
		}
		
		UIImageButton imgBtn = eventObject.GetComponent<UIImageButton>();
		if(UI_COMP_KIND.IMAGEBUTTON == currentKind && null != onImageButtonClickDelegate && null != imgBtn) {
			onImageButtonClickDelegate(imgBtn);
		}
		
		UIToggle toggle = eventObject.GetComponent<UIToggle>();
		if(UI_COMP_KIND.CHECKBOX == currentKind && null != onCheckboxClickDelegate && null != toggle) {
			onCheckboxClickDelegate(toggle);
		}
	}
	
	private void OnDoubleClick(GameObject eventObject) {
	}
	
	private void OnSelect(GameObject eventObject, bool selected) {
		// Deselection is dropped, so the checkbox select delegate only ever hears that a toggle
		// was selected.
		if(false == selected) {
			return;
		}
		
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UIToggle toggle = eventObject.GetComponent<UIToggle>();
		if(UI_COMP_KIND.CHECKBOX == currentKind && null != onCheckboxSelectDelegate && null != toggle) {
			onCheckboxSelectDelegate(toggle);
		}
	}
	
	private void OnDrag(GameObject eventObject, Vector2 dragDelta) {
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UIButton btn = eventObject.GetComponent<UIButton>();
		if(UI_COMP_KIND.BUTTON == currentKind && null != onButtonDragDelegate && null != btn) {
			onButtonDragDelegate.Invoke(btn, dragDelta);
		}
		
		UILabel lbl = eventObject.GetComponent<UILabel>();
		if(UI_COMP_KIND.LABEL == currentKind && null != onLabelDragDelegate && null != lbl) {
			onLabelDragDelegate(lbl, dragDelta);
		}
		
		UISprite sprite = eventObject.GetComponent<UISprite>();
		if(UI_COMP_KIND.SPRITE == currentKind && null != onSpriteDragDelegate && null != sprite) {
			onSpriteDragDelegate(sprite, dragDelta);
		}
		
		UIImageButton imgBtn = eventObject.GetComponent<UIImageButton>();
		if(UI_COMP_KIND.IMAGEBUTTON == currentKind && null != onImageButtonDragDelegate && null != imgBtn) {
			onImageButtonDragDelegate(imgBtn, dragDelta);
		}
	}
	
	private void OnDrop(GameObject eventObject, GameObject drag) {
	}
	
	private void OnInput(GameObject eventObject, string inputText) {
	}
	
	private void OnScroll(GameObject eventObject, float scrollDelta) {
	}
	
	/// <summary>
	/// Forwards the show flag to each tooltip delegate. Sprites are subscribed to onTooltip by the
	/// scans, but this handler has no sprite branch.
	/// </summary>
	private void OnTooltip(GameObject eventObject, bool show) {
		UI_COMP_KIND currentKind = GetUICompKindFromName(eventObject);
		
		UILabel lbl = eventObject.GetComponent<UILabel>();
		if(UI_COMP_KIND.LABEL == currentKind && null != onLabelTooltipDelegate && null != lbl) {
			onLabelTooltipDelegate(lbl, show);
		}
		
		UIButton btn = eventObject.GetComponent<UIButton>();
		if(UI_COMP_KIND.BUTTON == currentKind && null != onButtonTooltipDelegate && null != btn) {
			onButtonTooltipDelegate(btn, show);
		}
		
		UIImageButton imgBtn = eventObject.GetComponent<UIImageButton>();
		if(UI_COMP_KIND.IMAGEBUTTON == currentKind && null != onImageButtonTooltipDelegate && null != imgBtn) {
			onImageButtonTooltipDelegate(imgBtn, show);
		}
		
		UIToggle toggle = eventObject.GetComponent<UIToggle>();
		if(UI_COMP_KIND.CHECKBOX == currentKind && null != onCheckboxTooltipDelegate && null != toggle) {
			onCheckboxTooltipDelegate(toggle, show);
		}
		
		UISlider slider = eventObject.GetComponent<UISlider>();
		if(UI_COMP_KIND.PROGRESSBAR == currentKind && null != onProgressbarTooltipDelegate && null != slider) {
			onProgressbarTooltipDelegate(slider, show);
		} else if(UI_COMP_KIND.SLIDER == currentKind && null != onSliderTooltipDelegate && null != slider) {
			onSliderTooltipDelegate(slider, show);
		}
		
		UIInput input = eventObject.GetComponent<UIInput>();
		if(UI_COMP_KIND.INPUT == currentKind && null != onInputTooltipDelegate && null != input) {
			onInputTooltipDelegate(input, show);
		}
		
		UITexture tex = eventObject.GetComponent<UITexture>();
		if(UI_COMP_KIND.TEXTURE == currentKind && null != onTextureTooltipDelegate && null != tex) {
			onTextureTooltipDelegate(tex, show);
		}
	}
	#endregion
	
	#region util functions
	/// <summary>
	/// Unlike GetUICompKindFromName, this requires both the component and the name prefix and tests
	/// kinds in a fixed order, returning the first that fits. It returns INVALID for null or when
	/// nothing fits. Example: an object with UISprite and UIButton named "button_Go" fails the
	/// sprite test on its name and returns BUTTON. A single-segment name such as "Label" is
	/// accepted here.
	/// </summary>
	public static UI_COMP_KIND GetUICompKind(GameObject uiCompCandidate) {
		if(null == uiCompCandidate) {
			return UI_COMP_KIND.INVALID;
		}
		
		string[] uiCompCanStr = uiCompCandidate.name.Split('_');
		uiCompCanStr[0] = uiCompCanStr[0].ToUpper();
		
		UILabel lbl = uiCompCandidate.GetComponent<UILabel>();
		if(null != lbl && uiCompCanStr[0].Equals(UI_COMP_KIND.LABEL.ToString().ToUpper())) {
			return UI_COMP_KIND.LABEL;
		}
		
		UISprite sprite = uiCompCandidate.GetComponent<UISprite>();
		if(null != sprite && uiCompCanStr[0].Equals(UI_COMP_KIND.SPRITE.ToString().ToUpper())) {
			return UI_COMP_KIND.SPRITE;
		}
		
		UIButton btn = uiCompCandidate.GetComponent<UIButton>();
		if(null != btn && uiCompCanStr[0].Equals(UI_COMP_KIND.BUTTON.ToString().ToUpper())) {
			return UI_COMP_KIND.BUTTON;
		}
		
		UIImageButton imgBtn = uiCompCandidate.GetComponent<UIImageButton>();
		if(null != imgBtn && uiCompCanStr[0].Equals(UI_COMP_KIND.IMAGEBUTTON.ToString().ToUpper())) {
			return UI_COMP_KIND.IMAGEBUTTON;
		}
		
		UIToggle uiCheckbox = uiCompCandidate.GetComponent<UIToggle>();
		if(null != uiCheckbox && uiCompCanStr[0].Equals(UI_COMP_KIND.CHECKBOX.ToString().ToUpper())) {
			return UI_COMP_KIND.CHECKBOX;
		}
		
		UISlider slider = uiCompCandidate.GetComponent<UISlider>();
		// A UISlider counts only with a "ProgressBar" or "Slider" prefix. Otherwise the tests
		// continue with input and texture.
		if(null != slider) {
			if(uiCompCanStr[0].Equals(UI_COMP_KIND.PROGRESSBAR.ToString().ToUpper())) {
				return UI_COMP_KIND.PROGRESSBAR;
			}
		
			if(uiCompCanStr[0].Equals(UICompRegister.UI_COMP_KIND.SLIDER.ToString().ToUpper())) {
				return UI_COMP_KIND.SLIDER;
			}
		}
		
		UIInput uiInput = uiCompCandidate.GetComponent<UIInput>();
		if(null != uiInput && uiCompCanStr[0].Equals(UI_COMP_KIND.INPUT.ToString().ToUpper())) {
			return UI_COMP_KIND.INPUT;
		}
		
		UITexture tex = uiCompCandidate.GetComponent<UITexture>();
		if(null != tex && uiCompCanStr[0].Equals(UI_COMP_KIND.TEXTURE.ToString().ToUpper())) {
			return UI_COMP_KIND.TEXTURE;
		}
		
		return UI_COMP_KIND.INVALID;
	}
	
	/// <summary>
	/// Gets the UI component path. 
	/// </summary>
	/// <returns>
	/// The UI component path.
	/// </returns>
	/// <param name='parentWindow'>
	/// Parent window.
	/// </param>
	/// <param name='target'>
	/// Target.
	/// </param>
	public static string GetUIComponentPath(UIWindow parentWindow, Transform target) {
		return GetUICompoenentPathRecursion(parentWindow, target.parent, target.name);
	}
	
	/// <summary>
	/// Prepends one ancestor name per call while climbing parents, and stops when it reaches the
	/// window's transform, whose name comes first.
	/// </summary>
	private static string GetUICompoenentPathRecursion(UIWindow parentWindow, Transform target, string result) {
		if(target == parentWindow.transform) {
			return parentWindow.name + "." + result;
		} else {
			return GetUICompoenentPathRecursion(parentWindow, target.parent, 
				target.name + "." + result);
		}
	}
	#endregion
	
	#region delegate methods
	/// <summary>
	/// Signatures for the callbacks above. Press signatures without isDown are called on both press
	/// and release.
	/// </summary>
	public delegate void OnLabelHoverDelegate(UILabel label);
	public delegate void OnLabelPressDelegate(UILabel label, bool isDown);
	public delegate void OnLabelDragDelegate(UILabel label, Vector2 dragDelta);
	public delegate void OnLabelTooltipDelegate(UILabel label, bool show);
	
	public delegate void OnSpriteHoverDelegate(UISprite sprite);
	public delegate void OnSpritePressDelegate(UISprite sprite);
	public delegate void OnSpriteDragDelegate(UISprite sprite, Vector2 dragDelta);
	public delegate void OnSpriteTooltipDelegate(UISprite sprite, bool show);
	
	public delegate void OnButtonClickDelegate(UIButton button);
	public delegate void OnButtonHoverDelegate(UIButton button);
	public delegate void OnButtonPressDelegate(UIButton button, bool isDown);
	public delegate void OnButtonDragDelegate(UIButton button, Vector2 dragDelta);
	public delegate void OnButtonTooltipDelegate(UIButton button, bool show);
	
	public delegate void OnImageButtonClickDelegate(UIImageButton button);
	public delegate void OnImageButtonHoverDelegate(UIImageButton button);
	public delegate void OnImageButtonPressDelegate(UIImageButton button, bool isDown);
	public delegate void OnImageButtonDragDelegate(UIImageButton button, Vector2 dragDelta);
	public delegate void OnImageButtonTooltipDelegate(UIImageButton button, bool show);	
	
	public delegate void OnCheckboxClickDelegate(UIToggle checkbox);
	public delegate void OnCheckboxSelectDelegate(UIToggle checkbox);
	public delegate void OnCheckboxTooltipDelegate(UIToggle checkbox, bool show);
	
	public delegate void OnProgressbarPressDelegate(UISlider progressbar);
	public delegate void OnProgressbarTooltipDelegate(UISlider progressbar, bool show);
	
	public delegate void OnSliderPressDelegate(UISlider slider);
	public delegate void OnSliderTooltipDelegate(UISlider slider, bool show);
	
	public delegate void OnInputPressDelegate(UIInput input, bool isDown);
	public delegate void OnInputInputDelegate(UIInput input);
	public delegate void OnInputTooltipDelegate(UIInput input, bool show);
	
	public delegate void OnTexturePressDelegate(UITexture texture, bool isDown);
	public delegate void OnTextureTooltipDelegate(UITexture texture, bool show);
	#endregion
}
