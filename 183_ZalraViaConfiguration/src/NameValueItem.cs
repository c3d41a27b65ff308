/*
 * Mirrors KeyValueItem, but names the key Name: four settable strings for name, value, default and
 * remark, filled by one private initializer that both constructors share.
 */
using System;

namespace ZalraVia.Configuration
{
	public class NameValueItem
	{
		private string name;
		private string value;
		private string defaultValue;
		private string remark;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
		public string Default
		{
			get { return this.defaultValue; }
			set { this.defaultValue = value; }
		}
		public string Remark
		{
			get { return this.remark; }
			set { this.remark = value; }
		}

		public NameValueItem(string name, string val)
			{
				// Default and remark become empty strings here rather than null.
				this.NameValueItemInternal(name, val, "", "");
			}

		public NameValueItem(string name, string val, string _default, string remark)
		{
				this.NameValueItemInternal(name, val, _default, remark);
		}

		private void NameValueItemInternal(string name, string val, string _default, string remark)
		{
			// Only construction enforces a non-empty name; the Name setter has no check, so the
			// name can be cleared afterwards.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(@"key is empty");
			}

			Name = name;
			Value = val;
			Default = _default;
			Remark = remark;

		}
	}
}
