/*
 * Event data carrying one dock view, given at construction and settable afterward.
 */
using SoldaNor.Interfaces;
using System;

namespace SoldaNor.EventClasses
{
	public class ActiveViewEventArgs :EventArgs
	{
		public IDockView ActiveView { get; set; }

		public ActiveViewEventArgs(IDockView view)
		{
			ActiveView = view;
		}
	}
}
