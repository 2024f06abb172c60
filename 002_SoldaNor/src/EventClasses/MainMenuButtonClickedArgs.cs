/*
 * Event data holding the interface button passed at construction, kept in a settable property.
 */
using SoldaNor.Classes;
using SoldaNor.Interfaces;
using System;

namespace SoldaNor.EventClasses
{
	public class MainMenuButtonClickedArgs : EventArgs
	{
		public InterfaceButton ButtonClicked { get; set; }
		public MainMenuButtonClickedArgs(InterfaceButton buttonClicked)
		{
			ButtonClicked = buttonClicked;
		}
	}
}
