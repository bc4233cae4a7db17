// The library's start: a game's scene with a screen and a popup, where this program does the
// host's part through the Unity stand-in (stubs/UnityEngine).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Gui;

GameObject Child(string name, Transform parent, params Type[] components)
{
    var child = new GameObject(name);
    child.transform.SetParent(parent, false);
    foreach (var component in components)
        child.AddComponent(component);

    return child;
}

// The scene: a canvas with an event system and a screen.
var canvas = new GameObject("Canvas", typeof(Canvas)).GetComponent<Canvas>();
canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
new GameObject("EventSystem", typeof(EventSystem));
var screen = Child("Main Screen", canvas.transform, typeof(RectTransform), typeof(SimpleScreen)).GetComponent<SimpleScreen>();

// The popup prefab, built inactive and registered as Resources/Popups/Confirm.
var prefab = new GameObject("Confirm Popup");
prefab.SetActive(false);
prefab.AddComponent<RectTransform>();
var container = Child("Container", prefab.transform, typeof(RectTransform));
Child("Title", Child("Header", container.transform, typeof(RectTransform)).transform, typeof(Text));
Child("Message", Child("Body", container.transform, typeof(RectTransform)).transform, typeof(Text));
Child("Accept Button", container.transform, typeof(RectTransform), typeof(Button));
Child("Reject Button", container.transform, typeof(RectTransform), typeof(Button));
prefab.AddComponent<PopupVisuals>();
Host.RegisterAsset("Popups/Confirm", prefab);

Host.Step();
screen.Show();
Host.Step();
Console.WriteLine($"Screen '{screen.name}' active: {screen.IsActive}");

var accepted = false;
var popup = PopupManager.GetPopupInstance(screen, "Popups/Confirm", "Quit?", "Leave the game?", () => accepted = true);
popup.Show();
Host.Step();
Console.WriteLine($"Popup '{popup.TitleText.text}' / '{popup.MessageText.text}' on '{popup.transform.parent.name}', showing: {popup.IsShowing}");

popup.AcceptButton.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
Host.Step();
Console.WriteLine($"After Accept: popup showing: {popup.IsShowing}, accept callback ran: {accepted}");
