/*
 * Receives pointer clicks but does nothing with them; it only holds two public flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickFalse : MonoBehaviour, IPointerClickHandler {
    
    public bool _isParent = false;
    public bool _isComplete = false;
        
    public void OnPointerClick(PointerEventData data) {
      
    }  
    
    }
