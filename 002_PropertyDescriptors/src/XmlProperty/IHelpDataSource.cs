/*
 * Defines what a help data source supplies: its content as a JSON object or as a URL query string,
 * an Update event for changes, and read-only Path, Namespace, PageName and Language values.
 */
using System;

namespace XmlProperty {
    internal interface IHelpDataSource {
        /// <summary>
        /// 更新内容时触发
        /// </summary>
        event EventHandler<HelpDataUpdateEventArgs> Update;

        /// <summary>
        /// 返回Json对象
        /// </summary>
        /// <returns>Json对象</returns>
        JsonObject GetData();

        /// <summary>
        /// 返回URL查询字符串“xmlpath=...&namesapce=...&pagename=...&language=..."
        /// </summary>
        /// <returns>URL查询字符串</returns>
        string GetQueryString();

        string Path { get; }
        string Namespace { get; }
        string PageName { get; }
        string Language { get; }
    }
}
