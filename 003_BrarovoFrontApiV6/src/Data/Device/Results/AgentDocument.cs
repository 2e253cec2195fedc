/*
 * Serializable wrapper around a list of text lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Results
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class AgentDocument
	{
		private List<string> lines;

		public List<string> Lines
		{
			get => this.lines;
			set => this.lines = value;
		}
		
		
		public AgentDocument() {}
		
		
		/// <summary>
		/// Keeps the caller's list reference, so later changes to that list show through Lines;
		/// null is accepted.
		/// </summary>
		public AgentDocument(List<string> lines)
		{
			this.lines = lines;
		}
	}
}
