/*
 * Publish-subscribe contract. Subscribe and Unsubscribe are keyed by subscriber, message string
 * and sender type, with an optional argument type. Subscribe can also be limited to one source.
 * Send takes the same keys. The vacation change enum, Update or Delete, is declared here as well.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
	public interface IMessagingCenter
	{
		void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
				where TSender : class;


		void Send<TSender>(TSender sender, string message)
				where TSender : class;

		void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null)
				where TSender : class;


		void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
				where TSender : class;


		void Unsubscribe<TSender, TArgs>(object subscriber, string message)
				where TSender : class;


		void Unsubscribe<TSender>(object subscriber, string message)
				where TSender : class;
	}

	public enum RegisteringVacationChangeType
	{
		Update, Delete
	}
}
