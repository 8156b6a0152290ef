namespace XmlProperty {
}
