<?xml version="1.0" encoding="utf-8"?>
<!-- Stand-in for the phone SDK's XAML compiler, run by Xaml.targets: turns a page's .xaml into the
     generated part of its class (x:Class, split at its first dot), with a field for each element that
     has an x:Name (the controls of System.Windows.Controls) and an InitializeComponent() that loads
     the .xaml and then finds each named element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" />
  <xsl:param name="uri" />

  <xsl:template match="/*">
    <xsl:text>// Generated from the page's .xaml by the XAML compiler stand-in (stubs/WindowsPhone/Xaml.xslt).&#10;namespace </xsl:text>
    <xsl:value-of select="substring-before(@x:Class, '.')" />
    <xsl:text>&#10;{&#10;    public partial class </xsl:text>
    <xsl:value-of select="substring-after(@x:Class, '.')" />
    <xsl:text>&#10;    {&#10;</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:text>        internal System.Windows.Controls.</xsl:text>
      <xsl:value-of select="concat(local-name(), ' ', @x:Name)" />
      <xsl:text>;&#10;</xsl:text>
    </xsl:for-each>
    <xsl:text>&#10;        public void InitializeComponent()&#10;        {&#10;            System.Windows.Application.LoadComponent(this, new System.Uri("</xsl:text>
    <xsl:value-of select="$uri" />
    <xsl:text>", System.UriKind.Relative));&#10;</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('            ', @x:Name, ' = (System.Windows.Controls.', local-name(), ')FindName(&quot;', @x:Name, '&quot;);&#10;')" />
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
