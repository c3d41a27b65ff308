/*
 * Holds one configuration entry as four settable strings: key, value, default and remark. Both
 * constructors pass through one private initializer, so a null or empty key is rejected only when
 * the item is built; the Key setter can change it later without a check.
 */
using System;

namespace ZalraVia.Configuration
{
	public class KeyValueItem
	{
		private string key;
		private string val;
		private string _default;
		private string remark;

		public string Key
		{
			get { return this.key; }
			set { this.key = value; }
		}
		public string Value
		{
			get { return this.val; }
			set { this.val = value; }
		}
		public string Default
		{
			get { return this._default; }
			set { this._default = value; }
		}
		public string Remark
		{
			get { return this.remark; }
			set { this.remark = value; }
		}

		public KeyValueItem(string key, string val)
		{
			// The short form stores empty strings, not null, for default and remark.
			this.KeyValueItemInternal(key, val, "", "");
		}

		public KeyValueItem(string key, string val, string _default, string remark)
		{
			this.KeyValueItemInternal(key, val, _default, remark);
		}

		private void KeyValueItemInternal(string key, string val, string _default, string remark)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException(@"key is empty");
			}

			Key = key;
			Value = val;
			Default = _default;
			Remark = remark;
		}
	}
}
