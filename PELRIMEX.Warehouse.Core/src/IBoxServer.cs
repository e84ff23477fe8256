/*
 * Server contract for boxes, their items, sub-items and comments, plus change feeds for syncing.
 * Save and remove calls report success as bool, reads take single ids or arrays of ids, and the
 * two activity queries return Activity entries since a given time, either for the current user or
 * for the whole system.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Warehouse.Core
{
	public interface IBoxServer : IUserInstanceServer
	{
		bool SaveBox(string sBoxID, string sBoxName);

		bool SaveBoxesOrder(string[] arrBoxIDs);

		bool RemoveBox(string sBoxID);

		Box[] GetBoxes(string[] arrBoxIDs);

		#region BoxItem

		bool SaveBoxItem(String sBoxItemID, String sBoxID, String sDocumentID, Boolean bEmail, Boolean bPresentation,
		                 Double dPrice);

		bool SaveBoxItemsOrder(string[] arrBoxItemIDs);

		bool RemoveBoxItem(string sBoxItemID);

		BoxItem[] GetBoxItems(string[] arrBoxItemIDs);

		BoxItem[] GetBoxItems(string sBoxID);

		BoxItem GetBoxItem(string sBoxItemID);

		#endregion

		#region BoxSubItem

		/// <summary>
		/// Applies one set of email, presentation and price options to every handle in the array
		/// under one box item.
		/// </summary>
		bool SaveBoxSubItem(string[] arrBoxSubitemHandles, string sBoxitemID, bool bEmail, bool bPresentation,
		                    double dPrice);

		BoxSubItem[] GetBoxSubItems(BoxSubItemKey[] arrKeys);

		BoxSubItem[] GetBoxSubItems(string sBoxItemID);

		#endregion

		#region Comments

		bool SaveComment(string sCommentID, string sBoxItemID, string sDescription);

		bool RemoveComment(string sCommentID);

		Comment[] GetComments(string[] arrCommentIDs);

		Comment[] GetComments(string sBoxItemID);

		#endregion

		#region Update Sync

		IEnumerable<Activity> GetUserLastActivities(DateTime dtLastCheck);

		IEnumerable<Activity> GetSystemLastActivities(DateTime dtLastCheck);

		#endregion
	}
}
