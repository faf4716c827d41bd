namespace CalreTec.FirmwareUpgrader.WCF.IRegionServices {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CompareInfo", Namespace="http://schemas.datacontract.org/2004/07/System.Globalization")]
    [System.SerializableAttribute()]
    public class CompareInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int cultureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CalreTec.FirmwareUpgrader.WCF.IRegionServices.SortVersion m_SortVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string m_nameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int win32LCIDField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int culture {
            get {
                return this.cultureField;
            }
            set {
                if ((this.cultureField.Equals(value) != true)) {
                    this.cultureField = value;
                    this.RaisePropertyChanged("culture");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CalreTec.FirmwareUpgrader.WCF.IRegionServices.SortVersion m_SortVersion {
            get {
                return this.m_SortVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.m_SortVersionField, value) != true)) {
                    this.m_SortVersionField = value;
                    this.RaisePropertyChanged("m_SortVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string m_name {
            get {
                return this.m_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.m_nameField, value) != true)) {
                    this.m_nameField = value;
                    this.RaisePropertyChanged("m_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int win32LCID {
            get {
                return this.win32LCIDField;
            }
            set {
                if ((this.win32LCIDField.Equals(value) != true)) {
                    this.win32LCIDField = value;
                    this.RaisePropertyChanged("win32LCID");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateTimeFormatInfo", Namespace="http://schemas.datacontract.org/2004/07/System.Globalization")]
    [System.SerializableAttribute()]
    public class DateTimeFormatInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CultureIDField;
        
        private System.Collections.Generic.List<string> abbreviatedDayNamesField;
        
        private System.Collections.Generic.List<string> abbreviatedMonthNamesField;
        
        private System.Collections.Generic.List<string> allLongDatePatternsField;
        
        private System.Collections.Generic.List<string> allLongTimePatternsField;
        
        private System.Collections.Generic.List<string> allShortDatePatternsField;
        
        private System.Collections.Generic.List<string> allShortTimePatternsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> allYearMonthPatternsField;
        
        private string amDesignatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool bUseCalendarInfoField;
        
        private CalreTec.FirmwareUpgrader.WCF.IRegionServices.Calendar calendarField;
        
        private int calendarWeekRuleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dateSeparatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dateTimeOffsetPatternField;
        
        private System.Collections.Generic.List<string> dayNamesField;
        
        private int firstDayOfWeekField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CalreTec.FirmwareUpgrader.WCF.IRegionServices.DateTimeFormatFlags formatFlagsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fullDateTimePatternField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string generalLongTimePatternField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string generalShortTimePatternField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> genitiveMonthNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> leapYearMonthNamesField;
        
        private string longDatePatternField;
        
        private string longTimePatternField;
        
        private System.Collections.Generic.List<string> m_abbrevEnglishEraNamesField;
        
        private System.Collections.Generic.List<string> m_abbrevEraNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> m_dateWordsField;
        
        private System.Collections.Generic.List<string> m_eraNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> m_genitiveAbbreviatedMonthNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool m_isDefaultCalendarField;
        
        private bool m_isReadOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string m_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> m_superShortDayNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool m_useUserOverrideField;
        
        private string monthDayPatternField;
        
        private System.Collections.Generic.List<string> monthNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nDataItemField;
        
        private System.Collections.Generic.List<int> optionalCalendarsField;
        
        private string pmDesignatorField;
        
        private string shortDatePatternField;
        
        private string shortTimePatternField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string timeSeparatorField;
        
        private string yearMonthPatternField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CultureID {
            get {
                return this.CultureIDField;
            }
            set {
                if ((this.CultureIDField.Equals(value) != true)) {
                    this.CultureIDField = value;
                    this.RaisePropertyChanged("CultureID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> abbreviatedDayNames {
            get {
                return this.abbreviatedDayNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.abbreviatedDayNamesField, value) != true)) {
                    this.abbreviatedDayNamesField = value;
                    this.RaisePropertyChanged("abbreviatedDayNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> abbreviatedMonthNames {
            get {
                return this.abbreviatedMonthNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.abbreviatedMonthNamesField, value) != true)) {
                    this.abbreviatedMonthNamesField = value;
                    this.RaisePropertyChanged("abbreviatedMonthNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> allLongDatePatterns {
            get {
                return this.allLongDatePatternsField;
            }
            set {
                if ((object.ReferenceEquals(this.allLongDatePatternsField, value) != true)) {
                    this.allLongDatePatternsField = value;
                    this.RaisePropertyChanged("allLongDatePatterns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> allLongTimePatterns {
            get {
                return this.allLongTimePatternsField;
            }
            set {
                if ((object.ReferenceEquals(this.allLongTimePatternsField, value) != true)) {
                    this.allLongTimePatternsField = value;
                    this.RaisePropertyChanged("allLongTimePatterns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> allShortDatePatterns {
            get {
                return this.allShortDatePatternsField;
            }
            set {
                if ((object.ReferenceEquals(this.allShortDatePatternsField, value) != true)) {
                    this.allShortDatePatternsField = value;
                    this.RaisePropertyChanged("allShortDatePatterns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> allShortTimePatterns {
            get {
                return this.allShortTimePatternsField;
            }
            set {
                if ((object.ReferenceEquals(this.allShortTimePatternsField, value) != true)) {
                    this.allShortTimePatternsField = value;
                    this.RaisePropertyChanged("allShortTimePatterns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> allYearMonthPatterns {
            get {
                return this.allYearMonthPatternsField;
            }
            set {
                if ((object.ReferenceEquals(this.allYearMonthPatternsField, value) != true)) {
                    this.allYearMonthPatternsField = value;
                    this.RaisePropertyChanged("allYearMonthPatterns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string amDesignator {
            get {
                return this.amDesignatorField;
            }
            set {
                if ((object.ReferenceEquals(this.amDesignatorField, value) != true)) {
                    this.amDesignatorField = value;
                    this.RaisePropertyChanged("amDesignator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool bUseCalendarInfo {
            get {
                return this.bUseCalendarInfoField;
            }
            set {
                if ((this.bUseCalendarInfoField.Equals(value) != true)) {
                    this.bUseCalendarInfoField = value;
                    this.RaisePropertyChanged("bUseCalendarInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public CalreTec.FirmwareUpgrader.WCF.IRegionServices.Calendar calendar {
            get {
                return this.calendarField;
            }
            set {
                if ((object.ReferenceEquals(this.calendarField, value) != true)) {
                    this.calendarField = value;
                    this.RaisePropertyChanged("calendar");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int calendarWeekRule {
            get {
                return this.calendarWeekRuleField;
            }
            set {
                if ((this.calendarWeekRuleField.Equals(value) != true)) {
                    this.calendarWeekRuleField = value;
                    this.RaisePropertyChanged("calendarWeekRule");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string dateSeparator {
            get {
                return this.dateSeparatorField;
            }
            set {
                if ((object.ReferenceEquals(this.dateSeparatorField, value) != true)) {
                    this.dateSeparatorField = value;
                    this.RaisePropertyChanged("dateSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string dateTimeOffsetPattern {
            get {
                return this.dateTimeOffsetPatternField;
            }
            set {
                if ((object.ReferenceEquals(this.dateTimeOffsetPatternField, value) != true)) {
                    this.dateTimeOffsetPatternField = value;
                    this.RaisePropertyChanged("dateTimeOffsetPattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> dayNames {
            get {
                return this.dayNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.dayNamesField, value) != true)) {
                    this.dayNamesField = value;
                    this.RaisePropertyChanged("dayNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int firstDayOfWeek {
            get {
                return this.firstDayOfWeekField;
            }
            set {
                if ((this.firstDayOfWeekField.Equals(value) != true)) {
                    this.firstDayOfWeekField = value;
                    this.RaisePropertyChanged("firstDayOfWeek");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CalreTec.FirmwareUpgrader.WCF.IRegionServices.DateTimeFormatFlags formatFlags {
            get {
                return this.formatFlagsField;
            }
            set {
                if ((this.formatFlagsField.Equals(value) != true)) {
                    this.formatFlagsField = value;
                    this.RaisePropertyChanged("formatFlags");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fullDateTimePattern {
            get {
                return this.fullDateTimePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.fullDateTimePatternField, value) != true)) {
                    this.fullDateTimePatternField = value;
                    this.RaisePropertyChanged("fullDateTimePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string generalLongTimePattern {
            get {
                return this.generalLongTimePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.generalLongTimePatternField, value) != true)) {
                    this.generalLongTimePatternField = value;
                    this.RaisePropertyChanged("generalLongTimePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string generalShortTimePattern {
            get {
                return this.generalShortTimePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.generalShortTimePatternField, value) != true)) {
                    this.generalShortTimePatternField = value;
                    this.RaisePropertyChanged("generalShortTimePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> genitiveMonthNames {
            get {
                return this.genitiveMonthNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.genitiveMonthNamesField, value) != true)) {
                    this.genitiveMonthNamesField = value;
                    this.RaisePropertyChanged("genitiveMonthNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> leapYearMonthNames {
            get {
                return this.leapYearMonthNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.leapYearMonthNamesField, value) != true)) {
                    this.leapYearMonthNamesField = value;
                    this.RaisePropertyChanged("leapYearMonthNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string longDatePattern {
            get {
                return this.longDatePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.longDatePatternField, value) != true)) {
                    this.longDatePatternField = value;
                    this.RaisePropertyChanged("longDatePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string longTimePattern {
            get {
                return this.longTimePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.longTimePatternField, value) != true)) {
                    this.longTimePatternField = value;
                    this.RaisePropertyChanged("longTimePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> m_abbrevEnglishEraNames {
            get {
                return this.m_abbrevEnglishEraNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.m_abbrevEnglishEraNamesField, value) != true)) {
                    this.m_abbrevEnglishEraNamesField = value;
                    this.RaisePropertyChanged("m_abbrevEnglishEraNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> m_abbrevEraNames {
            get {
                return this.m_abbrevEraNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.m_abbrevEraNamesField, value) != true)) {
                    this.m_abbrevEraNamesField = value;
                    this.RaisePropertyChanged("m_abbrevEraNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> m_dateWords {
            get {
                return this.m_dateWordsField;
            }
            set {
                if ((object.ReferenceEquals(this.m_dateWordsField, value) != true)) {
                    this.m_dateWordsField = value;
                    this.RaisePropertyChanged("m_dateWords");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> m_eraNames {
            get {
                return this.m_eraNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.m_eraNamesField, value) != true)) {
                    this.m_eraNamesField = value;
                    this.RaisePropertyChanged("m_eraNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> m_genitiveAbbreviatedMonthNames {
            get {
                return this.m_genitiveAbbreviatedMonthNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.m_genitiveAbbreviatedMonthNamesField, value) != true)) {
                    this.m_genitiveAbbreviatedMonthNamesField = value;
                    this.RaisePropertyChanged("m_genitiveAbbreviatedMonthNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool m_isDefaultCalendar {
            get {
                return this.m_isDefaultCalendarField;
            }
            set {
                if ((this.m_isDefaultCalendarField.Equals(value) != true)) {
                    this.m_isDefaultCalendarField = value;
                    this.RaisePropertyChanged("m_isDefaultCalendar");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool m_isReadOnly {
            get {
                return this.m_isReadOnlyField;
            }
            set {
                if ((this.m_isReadOnlyField.Equals(value) != true)) {
                    this.m_isReadOnlyField = value;
                    this.RaisePropertyChanged("m_isReadOnly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string m_name {
            get {
                return this.m_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.m_nameField, value) != true)) {
                    this.m_nameField = value;
                    this.RaisePropertyChanged("m_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> m_superShortDayNames {
            get {
                return this.m_superShortDayNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.m_superShortDayNamesField, value) != true)) {
                    this.m_superShortDayNamesField = value;
                    this.RaisePropertyChanged("m_superShortDayNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool m_useUserOverride {
            get {
                return this.m_useUserOverrideField;
            }
            set {
                if ((this.m_useUserOverrideField.Equals(value) != true)) {
                    this.m_useUserOverrideField = value;
                    this.RaisePropertyChanged("m_useUserOverride");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string monthDayPattern {
            get {
                return this.monthDayPatternField;
            }
            set {
                if ((object.ReferenceEquals(this.monthDayPatternField, value) != true)) {
                    this.monthDayPatternField = value;
                    this.RaisePropertyChanged("monthDayPattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<string> monthNames {
            get {
                return this.monthNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.monthNamesField, value) != true)) {
                    this.monthNamesField = value;
                    this.RaisePropertyChanged("monthNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nDataItem {
            get {
                return this.nDataItemField;
            }
            set {
                if ((this.nDataItemField.Equals(value) != true)) {
                    this.nDataItemField = value;
                    this.RaisePropertyChanged("nDataItem");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<int> optionalCalendars {
            get {
                return this.optionalCalendarsField;
            }
            set {
                if ((object.ReferenceEquals(this.optionalCalendarsField, value) != true)) {
                    this.optionalCalendarsField = value;
                    this.RaisePropertyChanged("optionalCalendars");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string pmDesignator {
            get {
                return this.pmDesignatorField;
            }
            set {
                if ((object.ReferenceEquals(this.pmDesignatorField, value) != true)) {
                    this.pmDesignatorField = value;
                    this.RaisePropertyChanged("pmDesignator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string shortDatePattern {
            get {
                return this.shortDatePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.shortDatePatternField, value) != true)) {
                    this.shortDatePatternField = value;
                    this.RaisePropertyChanged("shortDatePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string shortTimePattern {
            get {
                return this.shortTimePatternField;
            }
            set {
                if ((object.ReferenceEquals(this.shortTimePatternField, value) != true)) {
                    this.shortTimePatternField = value;
                    this.RaisePropertyChanged("shortTimePattern");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string timeSeparator {
            get {
                return this.timeSeparatorField;
            }
            set {
                if ((object.ReferenceEquals(this.timeSeparatorField, value) != true)) {
                    this.timeSeparatorField = value;
                    this.RaisePropertyChanged("timeSeparator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string yearMonthPattern {
            get {
                return this.yearMonthPatternField;
            }
            set {
                if ((object.ReferenceEquals(this.yearMonthPatternField, value) != true)) {
                    this.yearMonthPatternField = value;
                    this.RaisePropertyChanged("yearMonthPattern");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
