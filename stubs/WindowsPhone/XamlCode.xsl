<?xml version="1.0" encoding="utf-8"?>
<!-- Stand-in for the Silverlight build's code generation: a XAML file becomes its *.g.cs, with a field for each
     x:Name and the InitializeComponent() that loads the XAML through Application.LoadComponent. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" encoding="utf-8"/>
  <xsl:param name="ComponentUri"/>

  <xsl:template match="/*">
    <xsl:variable name="named" select="descendant::*[@x:Name and not(ancestor::*[local-name()='DataTemplate'])]"/>
    <xsl:text>// &lt;auto-generated&gt; from the XAML by stubs/WindowsPhone/XamlCode.xsl &lt;/auto-generated&gt;&#10;namespace </xsl:text>
    <xsl:call-template name="namespace"><xsl:with-param name="name" select="@x:Class"/></xsl:call-template>
    <xsl:text> {&#10;    public partial class </xsl:text>
    <xsl:call-template name="class"><xsl:with-param name="name" select="@x:Class"/></xsl:call-template>
    <xsl:text> {&#10;</xsl:text>
    <xsl:for-each select="$named">
      <xsl:text>        internal </xsl:text><xsl:call-template name="type"/>
      <xsl:value-of select="concat(' ', @x:Name)"/><xsl:text>;&#10;</xsl:text>
    </xsl:for-each>
    <xsl:text>        private bool _contentLoaded;&#10;&#10;</xsl:text>
    <xsl:text>        public void InitializeComponent() {&#10;            if (_contentLoaded) {&#10;                return;&#10;            }&#10;            _contentLoaded = true;&#10;</xsl:text>
    <xsl:text>            System.Windows.Application.LoadComponent(this, new System.Uri("</xsl:text>
    <xsl:value-of select="$ComponentUri"/><xsl:text>", System.UriKind.Relative));&#10;</xsl:text>
    <xsl:for-each select="$named">
      <xsl:text>            this.</xsl:text><xsl:value-of select="@x:Name"/><xsl:text> = ((</xsl:text>
      <xsl:call-template name="type"/><xsl:text>)(this.FindName("</xsl:text>
      <xsl:value-of select="@x:Name"/><xsl:text>")));&#10;</xsl:text>
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>

  <!-- global::Namespace.Type of an element: the phone's own namespaces, or its clr-namespace -->
  <xsl:template name="type">
    <xsl:text>global::</xsl:text>
    <xsl:choose>
      <xsl:when test="starts-with(namespace-uri(), 'clr-namespace:') and contains(namespace-uri(), ';')">
        <xsl:value-of select="substring-before(substring-after(namespace-uri(), 'clr-namespace:'), ';')"/>
      </xsl:when>
      <xsl:when test="starts-with(namespace-uri(), 'clr-namespace:')">
        <xsl:value-of select="substring-after(namespace-uri(), 'clr-namespace:')"/>
      </xsl:when>
      <xsl:when test="local-name() = 'Storyboard'">System.Windows.Media.Animation</xsl:when>
      <xsl:otherwise>System.Windows.Controls</xsl:otherwise>
    </xsl:choose>
    <xsl:text>.</xsl:text><xsl:value-of select="local-name()"/>
  </xsl:template>

  <xsl:template name="namespace">
    <xsl:param name="name"/>
    <xsl:value-of select="substring-before($name, '.')"/>
    <xsl:if test="contains(substring-after($name, '.'), '.')">
      <xsl:text>.</xsl:text>
      <xsl:call-template name="namespace"><xsl:with-param name="name" select="substring-after($name, '.')"/></xsl:call-template>
    </xsl:if>
  </xsl:template>

  <xsl:template name="class">
    <xsl:param name="name"/>
    <xsl:choose>
      <xsl:when test="contains($name, '.')">
        <xsl:call-template name="class"><xsl:with-param name="name" select="substring-after($name, '.')"/></xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$name"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
