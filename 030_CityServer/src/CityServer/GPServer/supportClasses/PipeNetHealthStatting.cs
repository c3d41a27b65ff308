/*
 * Defines configuration items and result objects for pipe network health statistics and template
 * export. Item definitions arrive as JSON text. fromJSON passes each one through a converter that
 * reads its type field and creates the matching subclass (input, dropdown list, checkbox or
 * datetime). The statistics and result classes are plain data holders. The result classes carry
 * DataContract attributes whose Order values fix the sequence of their members when serialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CityServer.DataTypes;
using Newtonsoft.Json.Linq;

namespace CityServer.GPServer.supportClasses
{
    public class PipeNetHealthItem
    {
        // @name : input:输入框 dropdownlist:下拉列表 checkbox:复选框
        public const string TYPE_INPUT = "input";
        public const string TYPE_DROPDOWNLIST = "dropdownlist";
        public const string TYPE_CHECKBOX = "checkbox";
        public const string TYPE_DATETIME = "datetime";

        /// <summary>
        /// Holds one of the TYPE_ constants. The converter compares this value by exact,
        /// case-sensitive string equality to choose the subclass.
        /// </summary>
        public string type;
        public string name;
        public string alias; 

        /// <summary>
        /// Returns null for a null or empty string without calling the JSON library. Otherwise it
        /// deserializes through JsonPipeNetHealthItemConverter, so the returned object's runtime
        /// type follows its type field.
        /// </summary>
        public static PipeNetHealthItem fromJSON(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<PipeNetHealthItem>(jsonString, new JsonPipeNetHealthItemConverter());
        }
    }

    public class PipeNetHealthInputItem : PipeNetHealthItem
    {
        public string maxValue;
        public string minValue;
        public string refTable;
    }

    public class PipeNetHealthDropdownlistItem : PipeNetHealthItem
    {
        /// <summary>
        /// Each option can carry its own nested checkbox options, so a dropdown choice can expose a
        /// second level of choices.
        /// </summary>
        public List<PipeNetHealthDropdownlistItemOption> itemOptions;
    }

    public class PipeNetHealthDropdownlistItemOption
    {
        public string alias;
        public string itemValue;
        public string maxValue;
        public string colNum;

        public List<PipeNetHealthCheckboxItemOption> itemOptions;
    }

    public class PipeNetHealthCheckboxItem : PipeNetHealthItem
    {
        public string maxValue;
        public string colNum;
        public List<PipeNetHealthCheckboxItemOption> itemOptions;
    }

    public class PipeNetHealthCheckboxItemOption
    {
        public string alias;
        public string itemValue;
    }

    public class PipeNetHealthDateTimeItem : PipeNetHealthItem
    {
    }

    public class JsonPipeNetHealthItemConverter : JsonCreationConverter<PipeNetHealthItem>
    {
        /// <summary>
        /// Reads the type key four times, once per comparison. Input without that key makes the
        /// indexer return null, and the call to ToString then throws.
        /// </summary>
        protected override PipeNetHealthItem Create(Type objectType, JObject jsonObject)
        {
            if (jsonObject["type"].ToString() == PipeNetHealthItem.TYPE_INPUT)
            {
                return new PipeNetHealthInputItem();
            }
            else if (jsonObject["type"].ToString() == PipeNetHealthItem.TYPE_DROPDOWNLIST)
            {
                return new PipeNetHealthDropdownlistItem();
            }
            else if (jsonObject["type"].ToString() == PipeNetHealthItem.TYPE_CHECKBOX)
            {
                return new PipeNetHealthCheckboxItem();
            }
            else if (jsonObject["type"].ToString() == PipeNetHealthItem.TYPE_DATETIME)
            {
                return new PipeNetHealthDateTimeItem();
            }
            else
            {
                // A type string matching none of the four constants, such as "Input" with a
                // capital letter, produces null instead of an item.
                return null;
            }
        }
    }

    // 管网健康度统计
    public class PipeNetHealthStatting
    {
        public string condition;
        public List<PipeNetHealthLevels> indexLevels;

        /// <summary>
        /// Starts with an empty level list so callers can add levels without a null check.
        /// </summary>
        public PipeNetHealthStatting()
        {
            indexLevels = new List<PipeNetHealthLevels>();
        }
    }

    public class PipeNetHealthLevels
    {
        /// <summary>
        /// The min and max bounds are doubles. Each level pairs one value range with a display name
        /// and a color string.
        /// </summary>
        public double maxValue;
        public string levelName;
        public double minValue;
        public string color;
    }
	
	
	
	
	//GetTemplateFldsByName
	[System.Runtime.Serialization.DataContractAttribute()]
    public class GetTemplateFldsByNameResult
    {
        /// <summary>
        /// Order 1 to 3 puts success, message and templateFlds in that sequence in serialized
        /// output.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string message;
		
		[System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public List<GetTemplateFldsByNameItem> templateFlds;
		
        /// <summary>
        /// DataContractSerializer does not run constructors when it deserializes. This empty list
        /// is therefore guaranteed only for instances created in code.
        /// </summary>
        public GetTemplateFldsByNameResult()
        {
            templateFlds = new List<GetTemplateFldsByNameItem>();
        }
    }
	
	[System.Runtime.Serialization.DataContractAttribute()]
    public class GetTemplateFldsByNameItem
    {
		[System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string fieldName;
		
		[System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string fieldValue;
		
	public GetTemplateFldsByNameItem()
        {
            
        }
	}
	
	[System.Runtime.Serialization.DataContractAttribute()]
    public class GetExportTemplateNameListResult
    {
		[System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
		 public bool success;
		 
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string message;
		
		[System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public List<string> templateList;
		
        /// <summary>
        /// Gives a fresh result an empty templateList, so it serializes as an empty list rather
        /// than null.
        /// </summary>
        public GetExportTemplateNameListResult()
        {
            templateList = new List<string>();
        }
    }
	
	[System.Runtime.Serialization.DataContractAttribute()]
    public class PrintDownloadResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string message;
		
		[System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string fileName;
		
		 /// <summary>
		 /// Order 4 places subFolder after fileName. Together they identify the produced file and
		 /// the folder holding it.
		 /// </summary>
		 [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string subFolder;
    }
}
