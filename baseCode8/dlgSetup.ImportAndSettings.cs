/*
 * Imports records from a previous version 4 or version 5 database into the current one and also
 * loads and saves the setup dialog's settings: the security checkboxes, the "our company" contact
 * details, the lookup list boxes and the per-table field definitions for the form editor.
 * StartConversionImport reads the field-mapping rows from system settings and checks that the
 * chosen file matches the chosen version. For each mapping row it copies the source rows into an
 * empty table built from the app's table object, saves the rows whose KeyID is not already
 * present, and rebuilds the lookup lists of fields marked "cbo-as". ReadSettings fills the
 * controls, while SaveSettings and SaveListValues write them back under the same LKUP_FILLIST key.
 * LoadFormEditor, ReadCustomSettings and FieldOptionsUpdated keep the cached field, label and
 * visibility arrays for each of the four known tables, which are matched through the shared
 * _contactsTblName-style fields.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VB = Microsoft.VisualBasic;

#nullable disable warnings
#pragma warning disable CS0219
namespace baseCode8 
{
	internal partial class dlgSetup
	{
		/// <summary>
		/// Runs the whole import and stops with a message at the first failed check. Any exception
		/// is logged, and the progress bar is cleared in finally, including on the early returns.
		/// </summary>
		private void StartConversionImport()
		{
			string strPath = txtVersion.Text;
			DataTable tblPrj = null;
			string conString = "";
			string fileVersion = "";
			int ndxProject = 0;
			string projName = "";
			string projSettings = "";
			string projConversion = "";
			string projValue = "";
			string importTable = "";
			string tblName = "";
			int recordsCount = 0;
			bool conIsValidCheck = true;
			bool listsUpdated = false;
			string contactKeyID = "";
			string contactRecID = "";
			int r = 0;
			int i = 0;
			try
			{
				// CONTACTS - select "Our Company" for import data
				if (!ValidateContactInfo(ref contactKeyID, ref contactRecID))
				{
					return;
				}
				// strPath is the path of the previous database, taken from txtVersion.
				if (strPath.Length > 0)
				{
					// NAME OF THE OLD SOFTWARE SELECTED
					fileVersion = cboVersion.Text;
					// The version choice sets three things: the number used for the schema checks
					// and WHERE clauses, the suffix that the mapping keys must end with, and the
					// settings name passed to CreateConnectionString. Any other choice, including
					// "No Previous Database", returns without doing anything.
					switch (fileVersion)
					{
						case "1-Step Inventory Version 4.x":
							{
								ndxProject = 4;
								projName = "1StepInventory_v4";
								projSettings = "DB_PASSWORD_V4";
								break;
							}
						case "1-Step Inventory Version 5.x":
							{
								ndxProject = 5;
								projName = "1StepInventory_v5";
								projSettings = "DB_PASSWORD_V5";
								break;
							}

						default:
							{
								return;
							}
					}
					gWait.ShowProgressBar("Reading Field Mapping Info...");
					// Selects active settings rows whose ID starts with IMPPRJ- and ends with the
					// project name. Each such row maps one source table.
					projConversion = "System_Settings_ID LIKE 'IMPPRJ-%' AND System_Settings_ID LIKE '%" + projName + "' AND " + mData.FILTER_ACTIVE;
					tblPrj = gBase.ReadTableData(gBase._tblSysSettings, false, 0, projConversion, "System_Settings_ID DESC", false, false);
					// A null table or a table with no rows means no mapping exists, which leads to
					// the "Mapping Information Not Found" message.
					if (tblPrj != null)
					{
						if (tblPrj.Rows.Count > 0)
						{
							// GET THE DATABASE CONNECTION
							conString = mData.CreateConnectionString(strPath, "", projSettings, false, false, true, true, false);
							gWait.ShowProgressBar("");
							if (conString.Length > 0)
							{
								// IS THIS FILE SETUP FOR INVENTORY SYSTEM?
								var availableTbls = gData.ReadTableNames(conString);
								// The file is rejected when it has neither an Inventory table nor
								// an Inventory_Items table. Both tests are always evaluated
								// because the operator is the non-short-circuit &.
								if (!availableTbls.Contains("Inventory") & !availableTbls.Contains("Inventory_Items"))
								{
									conIsValidCheck = false;
								}
								else
								{
									// Tells the versions apart by one table: a version 4 file must
									// contain File_Attachments_BIN and a version 5 file must not.
									// So a version 5 file chosen as version 4 fails the check, and
									// the reverse case fails as well.
									switch (ndxProject)
									{
										case 4:
											{
												conIsValidCheck = availableTbls.Contains("File_Attachments_BIN");
												break;
											}
										case 5:
											{
												conIsValidCheck = !availableTbls.Contains("File_Attachments_BIN");
												break;
											}
									}
								}

								if (!conIsValidCheck)
								{
									MessageBox.Show("This does not appear to be a 1-Step Inventory database, or it belongs to a different VERSION of 1-Step Inventory.", "Incorrect Database", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
									return;
								}

								// The user gets a last chance to cancel after validation has
								// passed and before any rows are written.
								availableTbls = null;

								// DO THEY REALLY WANNA DO THIS
								if (MessageBox.Show("All settings appear to be correct... continue with the import?", "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
								{
									return;
								}

								for (i = 0; i <= (tblPrj.Rows.Count - 1); i++)
								{
									string projKey = tblPrj.Rows[i]["System_Settings_ID"].ToString();
									// Repeats the suffix test without regard to case, so that only
									// keys for this project are processed whatever the database's
									// LIKE matching allowed through.
									if (projKey.ToLower().EndsWith(projName.ToLower()))
									{
										projValue = tblPrj.Rows[i]["SystemValue"].ToString();
										if (projValue.Length > 0)
										{
											// Only the text before the first ##^^## marker is used
											// as the field map.
											if (projValue.Contains("##^^##"))
											{
												projValue = projValue.Substring(0, projValue.IndexOf("##^^##"));
											}
											// A key such as IMPPRJ-Inventory:suffix gives the
											// table name Inventory. A key without a colon makes
											// Substring throw, and the catch then logs the error
											// and ends the whole import.
											projKey = projKey.Replace("IMPPRJ-", "");
											importTable = projKey.Substring(0, projKey.IndexOf(":"));
											tblName = importTable;
											gWait.ShowProgressBar("Reading Data to Import into " + tblName + "...");
											// READ ALL DATA TO TRANSFER
											string sql = "SELECT * FROM " + importTable;
											// Version 4 stores the IsDeleted and IsActive flags as
											// 0 and 1, while version 5 stores them as 'No' and
											// 'Yes', so the WHERE text depends on the version.
											// Items must also have a non-empty key and a Marker_No
											// greater than 0.
											if (importTable == "Inventory_Items")
											{
												if (ndxProject == 4)
												{
													sql += " WHERE IsDeleted = 0 And IsActive = 1 AND Inventory_GuidID <> '' AND Marker_No > 0";
												}
												else
												{
													sql += " WHERE IsDeleted = 'No' AND IsActive = 'Yes' AND Inventory_KeyID <> '' AND Marker_No > 0";
												}
											}
											else
											{
												if (ndxProject == 4)
												{
													sql += " WHERE IsDeleted = 0 And IsActive = 1";
												}
												else
												{
													sql += " WHERE IsDeleted = 'No' AND IsActive = 'Yes'";
												}
											}
											DataTable tblImport = gData.ReadDataTable(conString, sql, "", importTable, "", "", "", "", "", 0, false);
											if (tblImport != null)
											{
												// CREATE THE NEW TABLE TO IMPORT
												bool refFound = false;
												// The table object supplies the target table's field
												// names, types and control types. _isImporting stays
												// set while its rows are saved.
												objTbl tblAppObj = gBase.ReferenceToTableObject(ref refFound, tblName);
												if (tblAppObj != null)
												{
													tblAppObj._isImporting = true;
													DataTable tblNew = mData.CreateEmptyTable(ref tblAppObj._fldNames, ref tblAppObj._fldTypes, tblName, false);
													if (tblNew != null)
													{
														// MAP THE DATA TO THE NEW TABLE
														int ignoreFieldCount = 0;
														gWait.ShowProgressBar("Mapping fields into " + tblName + "...");
														// Copies the source columns into tblNew according to
														// projValue. A result of 0 or less skips saving for
														// this table, but the lookup-list refresh below
														// still runs.
														int rslt = gImport.CopyDataByFieldMaps(ref tblImport, ref tblNew, ref ignoreFieldCount, projValue, mData.FLD_KEYID, tblAppObj._parentKeyFld, "");
														if (rslt > 0)
														{
															if (tblNew.Rows.Count > 0)
															{
																// rslt is reused from here on to hold the result of
																// each row save.
																rslt = 0;
																gWait.ShowProgressBar("Importing into " + tblName + "...");
																for (r = 0; r <= (tblNew.Rows.Count - 1); r++)
																{
																	// CHECK IF ALREADY EXISTS
																	string guid = tblNew.Rows[r]["KeyID"].ToString();
																	// A row whose KeyID already exists in the target is
																	// skipped, so running the import again does not
																	// duplicate records with the same KeyID.
																	DataRow row = tblAppObj.ReadDataRow(guid, "", "", true);
																	if (row == null)
																	{
																		switch (tblName)
																		{
																			// Inventory rows are linked to the contact chosen at
																			// the start. Other tables are saved unchanged.
																			case "Inventory":
																				{
																					tblNew.Rows[r].BeginEdit();
																					tblNew.Rows[r]["Contacts_ID"] = contactRecID;
																					tblNew.Rows[r]["Contacts_KeyID"] = contactKeyID;
																					tblNew.Rows[r].EndEdit();
																					break;
																				}
																		}
																		DataRow saveRow = tblNew.Rows[r];
																		rslt = tblAppObj.SaveDataRow(ref saveRow, true, false, true);
																		if (rslt > 0)
																		{
																			// recordsCount adds up successful saves across every
																			// imported table and feeds the final message and the
																			// parent-ID update.
																			recordsCount += 1;
																		}
																	}
																}
															}
														}
														tblNew = null;
													}
													// UPDATE THE FORM AND REPORT FIELDS USED (IF ANY EXIST)
													if (tblAppObj._fldControls.Contains("cbo-as"))
													{
														string[] snglArr = tblAppObj._fldNames.Split('|');
														string[] typsArr = tblAppObj._fldControls.Split('|');
														int j = typsArr.GetUpperBound(0);
														for (r = 0; r <= j; r += 1)
														{
															if (Operators.CompareString(typsArr[r], "cbo-as", false) == 0 | typsArr[r].Contains("cbo-as"))
															{
																ArrayList fldsInUse = gBase.ReadFieldList(tblName, snglArr[r], mData.FILTER_ACTIVE, "", false, false);
																if (fldsInUse != null)
																{
																	if (gBase.SysSaveCustomSetting(gBase.LKUP_FILLIST, tblName, snglArr[r], "", fldsInUse))
																	{
																		// listsUpdated makes ReadSettings reload the list
																		// boxes once the import ends.
																		listsUpdated = true;
																	}
																}
															}
														}
														snglArr = null;
														typsArr = null;
													}
													// The importing flag is cleared and the table object
													// is closed before the next mapping row reuses the
													// name.
													tblAppObj._isImporting = false;
													gBase.CloseAppObject(tblName);
												}
												tblImport = null;
												gWait.ShowProgressBar("");
											}
										}
									}
								}
								// CHECK INVENTORY TABLE FOR PARENT_ID OF ITEMS
								if (recordsCount > 0)
								{
									// Runs against the current app database, not the source file.
									// It fills an empty Inventory_Items.Inventory_ID from the
									// Inventory row whose KeyID matches the item's
									// Inventory_KeyID. Because it runs after the loop, it works
									// whichever table was imported first.
									string sqlData = "UPDATE Inventory_Items SET Inventory_ID = (SELECT Inventory_ID FROM Inventory WHERE Inventory.KeyID = Inventory_Items.Inventory_KeyID) WHERE Inventory_Items.Inventory_ID = ''";
									conString = mData.CurrentConnectionString;
									r = gData.ExecuteUpdateQuery(conString, sqlData, false, false);
								}
								// SHOW THE MESSAGE
								MessageBox.Show(Strings.FormatNumber(recordsCount, 0) + " Records have been successfully imported.", "Import Complete", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
								// REFRESH SETUP START/CLEAR FORMS TAB IF NECESSARY
								if (listsUpdated)
								{
									// Reloads the list boxes so that the rebuilt lookup values
									// appear on the lists tab.
									ReadSettings();
								}
							}
							else
							{
								// The connection string came back empty.
								if (cboVersion.Text.StartsWith("1-Step"))
								{
									MessageBox.Show("Unable to connect to this database!  Please review your selections and verify that this is a " + cboVersion.Text + " database.", "Incorrect Database", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
								}
								else
								{
									MessageBox.Show("Please select the application from the list.", "No Application Selected", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
									return;
								}
							}
						}
						else
						{
							MessageBox.Show("The Mapping information to import data from a previous database is not available. Please contact Support for assistance.", "Mapping Information Not Found", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
				}
				else
				{
					MessageBox.Show("Please click the 'Browse' button to select your previous database.", "No Database", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
			finally
			{
				tblPrj = null;
				gWait.ShowProgressBar("");
			}
		}

		/// <summary>
		/// Fills the setup controls from stored settings and wires the list-box handlers. It can be
		/// called again after an import or a save.
		/// </summary>
		private void ReadSettings()
		{
			string[] snglArr = null;
			string tblName = "";
			string strCsv = "";
			string filter = "";
			bool isSecAdmin = gBase.UserIsAdmin();
			bool isSecOn = false;
			int ndx = 0;
			int i = 0;
			try
			{
				// INDICATE WORKING
				this.Cursor = Cursors.WaitCursor;
				// SECURITY SETTINGS
				isSecOn = gBase.SecurityEnabled();
				// The security boxes show as checked only for an admin. For a non-admin both read
				// unchecked, which is why SaveSettings saves them for an admin only.
				chkSecurityEnable.Checked = isSecOn && isSecAdmin;
				// A non-admin sees the Windows-login box and the security button disabled whatever
				// the stored state.
				chkSecurityWinLogin.Enabled = isSecOn && isSecAdmin;
				if (gBase.SecurityWindowsLoginEnabled())
				{
					chkSecurityWinLogin.Checked = isSecOn && isSecAdmin;
				}
				btnSecurity.Enabled = isSecOn && isSecAdmin;
				// The SQL Server panel is shown only under an enterprise license.
				pnlSQLServer.Visible = gApp.LicenseIsEnterprise;
				// WHAT OLD VERSION, IF ANY, DID THEY DOWNLOAD
				var withBlock = cboVersion;
				// The version combo is reset to "No Previous Database" on every load, and
				// btnVersion starts disabled.
				withBlock.Items.Clear();
				withBlock.Sorted = false;
				withBlock.Items.Add("No Previous Database");
				withBlock.Items.Add("1-Step Inventory Version 4.x");
				withBlock.Items.Add("1-Step Inventory Version 5.x");
				withBlock.Text = "No Previous Database";
				withBlock = null;
				btnVersion.Enabled = false;
				// STATES
				var withBlock1 = cboState;
				// Sorted is set before the items are added, so the blank first entry sorts to the
				// top.
				withBlock1.Sorted = true;
				withBlock1.Items.Clear();
				withBlock1.Items.Add("");
				ArrayList lstStates = gText.GenerateStateList(false);
				foreach (string lstString in lstStates)
				{
					withBlock1.Items.Add(lstString);
				}
				lstStates = null;
				withBlock1 = null;
				// CONTACT INFO
				filter = "Is_Our_Company = 'Yes' AND " + mData.FILTER_ACTIVE;
				// Reads the active contact flagged Is_Our_Company = 'Yes'. With no such contact,
				// the text boxes keep their current values.
				DataRow row = gBase.ReadDataRow(gApp._tblContacts, "", "", filter);
				if (row != null)
				{
					txtFirstName.Text = row["First_Name"].ToString();
					txtLastName.Text = row["Last_Name"].ToString();
					txtCompanyName.Text = row["Company_Name"].ToString();
					txtAddress.Text = row["Address"].ToString();
					txtCity.Text = row["City_Name"].ToString();
					strCsv = "";
					if (row["State_Name"] != null)
					{
						strCsv = row["State_Name"].ToString();
						// A stored state missing from the generated list is added so that setting
						// Text can still show it.
						if (!cboState.Items.Contains(strCsv))
						{
							cboState.Items.Add(strCsv);
						}
					}
					cboState.Text = strCsv;
					txtZip.Text = row["Zip_Code"].ToString();
					txtCountry.Text = row["Country"].ToString();
					txtPhone.Text = row["Phone_1"].ToString();
					txtEmail.Text = row["Main_Email_Address"].ToString();
				}
				// FORM SETTINGS
				string prevName = gBase.LKUP_FILLIST;
				// Only the four known table names are handled. Any other entry in _listTables is
				// skipped by blanking tblName.
				for (ndx = 0; ndx <= _listTables.Count - 1; ndx++)
				{
					tblName = _listTables[ndx];
					switch (tblName)
					{
						case var @case when @case == _contactsTblName:
							{
								strCsv = _contactListFields;
								break;
							}

						case var case1 when case1 == _contactNotesTblName:
							{
								strCsv = _contactNotesListFields;
								break;
							}

						case var case2 when case2 == _inventoryTblName:
							{
								strCsv = _inventoryListFields;
								break;
							}

						case var case3 when case3 == _inventoryItmsTblName:
							{
								strCsv = _inventoryItmsListFields;
								break;
							}

						default:
							{
								tblName = "";
								break;
							}
					}
					if (tblName.Length > 0)
					{
						// strCsv is a pipe-separated list of list-box control names in pnlLists. A
						// name with no matching control is skipped.
						snglArr = strCsv.Split('|');
						int j = snglArr.GetUpperBound(0);
						for (i = 0; i <= j; i += 1)
						{
							Control thisCtrl = null;
							thisCtrl = pnlLists.Controls[snglArr[i]];
							if (thisCtrl != null)
							{
								// A control with a listed name that is not a ListBox throws here,
								// and the catch logs it and stops loading the remaining lists.
								ListBox lstBox = (ListBox)thisCtrl;
								var withBlock2 = lstBox;
								withBlock2.Items.Clear();
								withBlock2.Sorted = true;
								ArrayList lstValues = gBase.SysLookupsCustomSetting(prevName, tblName, snglArr[i]);
								if (lstValues != null)
								{
									foreach (string lstValue in lstValues)
									{
										// Empty stored values are not added to the list box.
										if (lstValue.Length > 0)
										{
											withBlock2.Items.Add(lstValue);
										}
									}
									lstValues = null;
								}
								withBlock2 = null;
								// Each handler is removed before it is added, so repeated calls to
								// ReadSettings never attach it twice.
								lstBox.DoubleClick -= ListBoxDoubleClick;
								lstBox.DoubleClick += ListBoxDoubleClick;
								lstBox.MouseUp -= ListBoxShowMenu;
								lstBox.MouseUp += ListBoxShowMenu;
							}
						}
						snglArr = null;
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
			finally
			{
				// SET DEFAULTS
				snglArr = null;
				// BACK TO NORMAL
				this.Cursor = Cursors.Default;
				// Runs even after a failure so the buttons match the reloaded state.
				EnableDisableButtons();
			}
		}

		/// <summary>
		/// Saves either the General security flags or the lists of one table, and clears that
		/// section's changed flag only when saving succeeds. The name comparison is case-sensitive,
		/// so only "General" exactly takes the first branch.
		/// </summary>
		private bool SaveSettings(string tblName)
		{
			bool strReturn = true;
			string netCaption = "";
			try
			{
				// INDICATE WORKING
				this.Cursor = Cursors.WaitCursor;
				switch (Operators.CompareString(tblName, "General", false))
				{
					case 0:
						{
							// The flags are stored as "1" or "0" under NetBIOS and WinBIOS, and
							// only for an admin. _generalChanged is cleared for everyone.
							netCaption = "0";
							if (chkSecurityEnable.Checked)
							{
								netCaption = "1";
							}
							if (gBase.UserIsAdmin())
								gBase.SaveSystemSetting("NetBIOS", netCaption, false, "", false);
							netCaption = "0";
							if (chkSecurityWinLogin.Checked)
							{
								netCaption = "1";
							}
							if (gBase.UserIsAdmin())
								gBase.SaveSystemSetting("WinBIOS", netCaption, false, "", false);
							_generalChanged = false;
							break;
						}

					default:
						{
							// SAVE THE FORM CUSTOMIZATIONS
							strReturn = SaveListValues(tblName);
							// CHECK FORM SETTINGS
							switch (tblName)
							{
								case var case5 when case5 == _contactsTblName:
									{
										if (strReturn)
										{
											_contactsChanged = false;
										}
										break;
									}

								case var case6 when case6 == _contactNotesTblName:
									{
										if (strReturn)
										{
											_contactNotesChanged = false;
										}
										break;
									}

								case var case7 when case7 == _inventoryTblName:
									{
										if (strReturn)
										{
											_inventoryChanged = false;
										}
										break;
									}

								case var case8 when case8 == _inventoryItmsTblName:
									{
										if (strReturn)
										{
											_inventoryItmsChanged = false;
										}
										break;
									}
							}
							break;
						}
				}
				EnableDisableButtons();
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			return strReturn;
		}

		/// <summary>
		/// Writes each list box of the given table to the custom settings under LKUP_FILLIST, with
		/// the table name and the control name as keys. An unknown table saves nothing and returns
		/// true. A failed list shows a message and sets the result to false, but the other lists
		/// are still saved.
		/// </summary>
		private bool SaveListValues(string tblName)
		{
			bool boolReturn = true;
			string keyName = gBase.LKUP_FILLIST;
			string listCsv = "";
			string[] snglArr = null;
			int i = 0;
			try
			{
				switch (tblName)
				{
					case var @case when @case == _contactsTblName:
						{
							listCsv = _contactListFields;
							break;
						}

					case var case1 when case1 == _contactNotesTblName:
						{
							listCsv = _contactNotesListFields;
							break;
						}

					case var case2 when case2 == _inventoryTblName:
						{
							listCsv = _inventoryListFields;
							break;
						}

					case var case3 when case3 == _inventoryItmsTblName:
						{
							listCsv = _inventoryItmsListFields;
							break;
						}

					default:
						{
							tblName = "";
							break;
						}
				}
				if (tblName.Length > 0)
				{
					snglArr = listCsv.Split('|');
					int j = snglArr.GetUpperBound(0);
					for (i = 0; i <= j; i += 1)
					{
						Control thisCtrl = null;
						thisCtrl = pnlLists.Controls[snglArr[i]];
						if (thisCtrl != null)
						{
							ListBox lstBox = (ListBox)thisCtrl;
							ArrayList saveList = new ArrayList();
							var withBlock = lstBox;
							if (withBlock.Items.Count > 0)
							{
								// Items are saved in the list box's display order, which is
								// sorted.
								for (int r = 0; r <= withBlock.Items.Count - 1; r++)
								{
									saveList.Add(withBlock.Items[r].ToString());
								}
							}
							else
							{
								// DELETE
								saveList.Add("DELETE");
							}
							if (!gBase.SysSaveCustomSetting(keyName, tblName, snglArr[i], "", saveList))
							{
								// The message turns underscores in the control name into spaces,
								// so a control named Unit_Types is shown as Unit Types.
								MessageBox.Show("The data for the list of " + snglArr[i].Replace("_", " ") + " values was not successfully saved.", "Unknown Error", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
								boolReturn = false;
							}
							withBlock = null;
							saveList = null;
						}
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
				boolReturn = false;
			}
			finally
			{
				// SET DEFAULTS
				snglArr = null;
			}
			return boolReturn;
		}

		/// <summary>
		/// Shared by the save buttons: an enabled button turns WhiteSmoke and a disabled one turns
		/// DarkGray. The sender must be a Button, or the cast throws.
		/// </summary>
		private void SaveButtons_EnabledChanged(object sender, EventArgs e)
		{
			var myButton = (Button)sender;
			if (myButton.Enabled)
			{
				myButton.BackColor = Color.WhiteSmoke;
			}
			else
			{
				myButton.BackColor = Color.DarkGray;
			}
		}
		private void CtrlCustomOpts1__IsChanged(bool hasChanges)
		{
			// THIS EVENT IS RAISED BY THE CONTROL IF IT NEEDS TO ALERT THIS MODULE THAT CHANGES MIGHT HAVE HAPPENED
			UpdateUIIsChanged(hasChanges);
		}
		/// <summary>
		/// Loads one table's field definitions into the editor control. The defaults (labels,
		/// visibility, required) are passed with the current custom values and the field groups.
		/// The control is hidden while loading and shown again in finally, even when the table is
		/// unknown or loading fails.
		/// </summary>
		private void LoadFormEditor(string tableName, string sectionTag = "")
		{
			bool refFound = false;
			int i = 0;
			try
			{
				CtrlCustomOpts1.Visible = false;
				switch (tableName)
				{
					case var @case when @case == _contactsTblName:
						{
							objContacts objCTS = (objContacts)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objCTS != null)
							{
								// InitializeDesign runs before the _fld fields are read, and the
								// object is closed after the editor has its copies.
								objCTS.InitializeDesign();
								CtrlCustomOpts1.LoadFormEditorControls(objCTS._fldNames, objCTS._fldLabelsDef, objCTS._fldVisibleDef, objCTS._fldGroups, objCTS._fldRequiredDef, objCTS._fldLabels, objCTS._fldVisible, objCTS._fldRequired, objCTS._tableName, sectionTag, objCTS._formTitle);
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case1 when case1 == _contactNotesTblName:
						{
							objContactNotes objCPN = (objContactNotes)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objCPN != null)
							{
								objCPN.InitializeDesign();
								CtrlCustomOpts1.LoadFormEditorControls(objCPN._fldNames, objCPN._fldLabelsDef, objCPN._fldVisibleDef, objCPN._fldGroups, objCPN._fldRequiredDef, objCPN._fldLabels, objCPN._fldVisible, objCPN._fldRequired, objCPN._tableName, sectionTag, objCPN._formTitle);
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case2 when case2 == _inventoryTblName:
						{
							objInventory objINV = (objInventory)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objINV != null)
							{
								objINV.InitializeDesign();
								CtrlCustomOpts1.LoadFormEditorControls(objINV._fldNames, objINV._fldLabelsDef, objINV._fldVisibleDef, objINV._fldGroups, objINV._fldRequiredDef, objINV._fldLabels, objINV._fldVisible, objINV._fldRequired, objINV._tableName, sectionTag, objINV._formTitle);
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case3 when case3 == _inventoryItmsTblName:
						{
							objInventoryItems objITM = (objInventoryItems)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objITM != null)
							{
								objITM.InitializeDesign();
								CtrlCustomOpts1.LoadFormEditorControls(objITM._fldNames, objITM._fldLabelsDef, objITM._fldVisibleDef, objITM._fldGroups, objITM._fldRequiredDef, objITM._fldLabels, objITM._fldVisible, objITM._fldRequired, objITM._tableName, sectionTag, objITM._formTitle);
								gApp.CloseAppObject(tableName);
							}
							break;
						}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
			finally
			{
				CtrlCustomOpts1.Visible = true;
			}
		}

		/// <summary>
		/// Clearing _generalChanged here is what marks the editor's save as done for this dialog.
		/// </summary>
		private void CtrlCustomOpts1__OptionsUpdated(bool settingsWereUpdated, string tableName, string sectionTag, string fldNames, string customLabels, string customVisible)
		{
			// A setting was confirmed to be successfully saved. Update our cache with the new values from this
			_generalChanged = false;
			FieldOptionsUpdated(settingsWereUpdated, tableName, sectionTag, fldNames, customLabels, customVisible);
		}
		/// <summary>
		/// When the editor reports a save, its pipe-separated results replace the cached field,
		/// label and visibility arrays for that table. These arrays are parallel by index.
		/// UpdateListBoxControls then runs for any table name, including one that matched no case.
		/// Nothing changes when settingsWereUpdated is false.
		/// </summary>
		private void FieldOptionsUpdated(bool settingsWereUpdated, string tableName, string sectionTag, string fldNames, string customLabels, string customVisible)
		{
			int i = 0;
			try
			{
				if (settingsWereUpdated)
				{
					switch (tableName)
					{
						case var @case when @case == _contactsTblName:
							{
								// updated fields, labels, and visible, return values are csv and will break like it was called
								_contactFields = fldNames.Split('|');
								_contactLabels = customLabels.Split('|');
								_contactVisible = customVisible.Split('|');
								break;
							}

						case var case1 when case1 == _contactNotesTblName:
							{
								_contactNotesFields = fldNames.Split('|');
								_contactNotesLabels = customLabels.Split('|');
								_contactNotesVisible = customVisible.Split('|');
								break;
							}

						case var case2 when case2 == _inventoryTblName:
							{
								_inventoryFields = fldNames.Split('|');
								_inventoryLabels = customLabels.Split('|');
								_inventoryVisible = customVisible.Split('|');
								break;
							}

						case var case3 when case3 == _inventoryItmsTblName:
							{
								_inventoryItmsFields = fldNames.Split('|');
								_inventoryItmsLabels = customLabels.Split('|');
								_inventoryItmsVisible = customVisible.Split('|');
								break;
							}
					}
					UpdateListBoxControls(tableName);
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			PreviewForm();
		}
		/// <summary>
		/// Opens the chosen table's form for preview. Unlike the other methods, it does not close
		/// the table object afterwards.
		/// </summary>
		private void PreviewForm()
		{
			bool refFound = false;
			string tblName = cboFormName.Text;
			// Turns the combo text into a table name. For example, "Contact Notes Form" becomes
			// "Contact Notes" and then "Contact_Notes". Every occurrence of " Form" is removed,
			// not just the last one.
			tblName = tblName.Replace(" Form", "").Trim();
			tblName = tblName.Replace(" ", "_");
			try
			{
				switch (tblName)
				{
					case var @case when @case == _contactsTblName:
						{
							objContacts objCTS = (objContacts)gBase.ReferenceToTableObject(ref refFound, tblName);
							if (objCTS != null)
							{
								objCTS.InitializeDesign();
								objCTS.ViewRecord("", null);
							}
							break;
						}

					case var case1 when case1 == _contactNotesTblName:
						{
							objContactNotes objCPN = (objContactNotes)gBase.ReferenceToTableObject(ref refFound, tblName);
							if (objCPN != null)
							{
								objCPN.InitializeDesign();
								objCPN.ViewRecord("", null);
							}
							break;
						}

					case var case2 when case2 == _inventoryTblName:
						{
							objInventory objINV = (objInventory)gBase.ReferenceToTableObject(ref refFound, tblName);
							if (objINV != null)
							{
								objINV.InitializeDesign();
								objINV.ViewRecord("", null);
							}
							break;
						}

					case var case3 when case3 == _inventoryItmsTblName:
						{
							objInventoryItems objITM = (objInventoryItems)gBase.ReferenceToTableObject(ref refFound, tblName);
							if (objITM != null)
							{
								objITM.InitializeDesign();
								objITM.ViewRecord("", null);
							}
							break;
						}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
		}

		/// <summary>
		/// Refills the cached field, label and visibility arrays from the table object's current
		/// custom settings, the same arrays that FieldOptionsUpdated sets after an edit.
		/// </summary>
		private void ReadCustomSettings(string tableName, string sectionTag = "")
		{
			bool refFound = false;
			try
			{
				switch (tableName)
				{
					case var @case when @case == _contactsTblName:
						{
							objContacts objCTS = (objContacts)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objCTS != null)
							{
								objCTS.InitializeDesign();
								_contactFields = objCTS._fldNames.Split('|');
								_contactLabels = objCTS._fldLabels.Split('|');
								_contactVisible = objCTS._fldVisible.Split('|');
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case1 when case1 == _contactNotesTblName:
						{
							objContactNotes objCPN = (objContactNotes)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objCPN != null)
							{
								objCPN.InitializeDesign();
								_contactNotesFields = objCPN._fldNames.Split('|');
								_contactNotesLabels = objCPN._fldLabels.Split('|');
								_contactNotesVisible = objCPN._fldVisible.Split('|');
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case2 when case2 == _inventoryTblName:
						{
							objInventory objINV = (objInventory)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objINV != null)
							{
								objINV.InitializeDesign();
								_inventoryFields = objINV._fldNames.Split('|');
								_inventoryLabels = objINV._fldLabels.Split('|');
								_inventoryVisible = objINV._fldVisible.Split('|');
								gApp.CloseAppObject(tableName);
							}
							break;
						}

					case var case3 when case3 == _inventoryItmsTblName:
						{
							objInventoryItems objITM = (objInventoryItems)gBase.ReferenceToTableObject(ref refFound, tableName);
							if (objITM != null)
							{
								objITM.InitializeDesign();
								_inventoryItmsFields = objITM._fldNames.Split('|');
								_inventoryItmsLabels = objITM._fldLabels.Split('|');
								_inventoryItmsVisible = objITM._fldVisible.Split('|');
								gApp.CloseAppObject(tableName);
							}
							break;
						}
				}
				// AND UPDATE ANY LIST CONTROLS ON THE FORM
				UpdateListBoxControls(tableName);
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, "");
			}
		}
	}
}
