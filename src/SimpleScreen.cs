/*
 * Adds nothing to BaseScreen, making its default behavior attachable as a component.
 */
using UnityEngine;
using VelraVel.Common.Runtime.Gui;

public class SimpleScreen : BaseScreen
{
}
