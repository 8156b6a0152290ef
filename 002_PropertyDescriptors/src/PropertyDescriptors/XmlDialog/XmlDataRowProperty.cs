/*
 * Exposes one column of one DataRow as a property-grid property: reads and writes go straight to
 * the row cell, and the column supplies the caption, type, read-only state and default. Every
 * access first checks that the row exists and is not deleted or detached. A successful write marks
 * the property as modified, so ShouldSerializeValue reports it.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace PropertyDescriptors.XmlDialog
{
	/// <summary>
	/// XmlDataRowProperty is a property descriptor for a column in a data row
	/// </summary>
	public class XmlDataRowProperty : PropertyDescriptor
	{
		public XmlDataRowProperty(DataRow datarow, DataColumn col)
			: base(col.ColumnName, new Attribute[0])
		{
			this.cDataRow = datarow;
			this.cColumn = col;
			this.sColumnName = col.ColumnName;
			// The description is the table name with the column in brackets; for example, table
			// Pumps and column Speed give "Pumps[Speed]".
			this.sDescription = string.Format("{0}[{1}]", cDataRow.Table.TableName, sColumnName);
		}
		#region Property descriptor base class overrides

		/// <summary>
		/// Data edited by the property graid
		/// </summary>
		/// <param name="component"></param>
		/// <param name="value"></param>
		public override void SetValue(object component, object value)
		{
			try
			{
				// On an invalid row the write is silently skipped, and bModified is only set once
				// EndEdit has succeeded.
				if (isValid())
				{
					this.cDataRow.BeginEdit();
					this.cDataRow[cColumn] = value;
					this.cDataRow.EndEdit();
					bModified = true;
				}
			}
			catch (Exception e)
			{
				// A refused value leaves the row out of edit mode, with no proposed version.
				this.cDataRow.CancelEdit();
				throw new Exception(e.ToString());
			}
		}
		public override bool CanResetValue(object component)
		{
			return (component is XmlProperty.PropertyEditorControl);
		}
		public override string Category
		{
			get { return "General"; }
		}
		public override Type ComponentType
		{
			get { return typeof(System.Data.DataRow); }
		}
		public override string Description
		{
			get { return sDescription; }
		}
		public override string DisplayName
		{
			get { return cColumn.Caption; }
		}
		public override object GetValue(object component)
		{
			if (isValid())
			{
				return this.cDataRow[cColumn];
			}
			return null;
		}
		public override bool IsReadOnly
		{
			get { return cColumn.ReadOnly; }
		}
		public override Type PropertyType
		{
			get { return cColumn.DataType; }
		}
		public override void ResetValue(object component)
		{
			if (isValid())
				this.cDataRow[cColumn] = this.cColumn.DefaultValue;
		}
		public override bool ShouldSerializeValue(object component)
		{
			// Only SetValue sets this flag, and ResetValue leaves it unchanged.
			return bModified;
		}

		#endregion XmlPropertyDescriptor overrides
		protected bool isValid()
		{
			// Null, Deleted and Detached rows are refused; a Deleted row's current values cannot
			// be read through the indexer.
			if ((this.cDataRow == null) || ((this.cDataRow.RowState == DataRowState.Deleted) | (this.cDataRow.RowState == DataRowState.Detached)))
			{
				return false;
			}
			return true;
		}
		private string sDescription;
		private string sColumnName;
		private DataRow cDataRow;
		private DataColumn cColumn;
		private bool bModified;
	}
}
