/*
 * Serializable carrier of one device's id, model, status, state and settings, exposed through
 * get/set properties over private fields with no validation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Front.Api.V6.Data.Device.Settings;

namespace Brarovo.Front.Api.V6.Data.Device.Results
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class AgentDeviceInfo
	{
		/// <summary>
		/// Nullable, so an info object may carry no device identifier at all.
		/// </summary>
		private Guid? id;
		private string model;
		private string status;
		private State state;
		private ExternalDeviceSettings settings;

		public Guid? Id
		{
			get => this.id;
			set => this.id = value;
		}


		public string Model
		{
			get => this.model;
			set => this.model = value;
		}


		public string Status
		{
			get => this.status;
			set => this.status = value;
		}


		public State State
		{
			get => this.state;
			set => this.state = value;
		}


		public ExternalDeviceSettings Settings
		{
			get => this.settings;
			set => this.settings = value;
		}
		
		
		/// <summary>
		/// Leaves every field at its default value, so the object can be built empty and filled
		/// through the setters.
		/// </summary>
		public AgentDeviceInfo() {}
		
		
		/// <summary>
		/// Stores each argument as given with no checks; settings is a reference type, so the
		/// caller and this object share the same instance.
		/// </summary>
		public AgentDeviceInfo(Guid? id, string model, string status, State state, ExternalDeviceSettings settings)
		{
			this.id = id;
			this.model = model;
			this.status = status;
			this.state = state;
			this.settings = settings;
		}
	}
}
