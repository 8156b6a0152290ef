namespace PropertyDescriptors.XmlDialog {
    /// <summary>
    /// 条件类型枚举，用于表示对象上应用的条件类型。
    /// </summary>
    public enum ConditionType {
        /// <summary>
        /// 对象的启用增强条件。
        /// 该条件决定对象是否允许执行操作。例如：
        /// - Event应用时指定的Select属性上，该条件用于判断是否启用事件
        /// - Function参数Select属性上，该条件用于判断是否启用参数
        /// </summary>
        Enable = 0,

        /// <summary>
        /// 对象的隐藏增强条件。
        /// 该条件决定对象是否呈现给用户。例如：
        /// - Event应用时指定的Select属性上，该条件用于判断是否显示事件
        /// - Function参数Select属性上，该条件用于判断是否显示参数
        /// </summary>
        Visisble = 1,
    }
}
