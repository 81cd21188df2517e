/*
 * Event data carrying the mechanical device that is being added to a database.
 */
using System;
using FenveZa.Mechanical;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Events
{
	public class AddingEntityToDatabaseEventArgs : EventArgs
	{
		public IMechanicalDevice Entity { get; }

		public AddingEntityToDatabaseEventArgs(IMechanicalDevice entity)
		{
			Entity = entity;
		}
	}
}
