<?xml version="1.0" encoding="utf-8"?>
<!-- A compiled schematron: writes one error element per broken rule. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:o="urn:test:order">
  <xsl:template match="/">
    <Schematron>
      <xsl:if test="not(starts-with(o:Order/o:ID, 'PO-'))">
        <Error>ID must start with PO-</Error>
      </xsl:if>
      <xsl:if test="o:Order/o:Qty &gt; 100">
        <Error>Qty above 100</Error>
      </xsl:if>
      <xsl:if test="o:Order/o:Qty &gt; 10">
        <Error>WARNING: large quantity</Error>
      </xsl:if>
    </Schematron>
  </xsl:template>
</xsl:stylesheet>
