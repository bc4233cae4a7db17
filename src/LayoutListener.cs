/*
 * Passes its RectTransform to two serialized events: one when its dimensions change and one when
 * its direct children change. It runs in edit mode as well, and finds the RectTransform on
 * validate or start when none is assigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class LayoutListener : UIBehaviour
{
    [SerializeField, HideInInspector] private RectTransform _rectTransform;
    [SerializeField] private LayoutEvent _onDimensionsChanged;
    [SerializeField] private LayoutEvent _onChildHierarchyChanged;

    public LayoutEvent OnDimensionsChanged
    {
        get => _onDimensionsChanged;
    }

    public LayoutEvent OnChildHierarchyChanged
    {
        get => _onChildHierarchyChanged;
    }
    
    private void OnValidate()
    {
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }
    }

    protected override void Start()
    {
        OnValidate();
        base.Start();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        // Only the event is raised here; the base UIBehaviour handler is not called.
        _onDimensionsChanged.Invoke(_rectTransform);
    }

    protected virtual void OnTransformChildrenChanged()
    {
        _onChildHierarchyChanged.Invoke(_rectTransform);
    }

    [System.Serializable]
    public class LayoutEvent : UnityEvent<RectTransform>
    {
    }
}
