<?xml version="1.0" encoding="utf-8"?>
<!-- Accessibility report: turns a document's verification data (<name>.dc.xml, root NCAW with one
     Checkpoint per checkpoint) into HTML. Installed under the name VerifierParent.XSLPath gives. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/NCAW">
    <html lang="en">
      <head>
        <title>Accessibility Report - <xsl:value-of select="@name"/></title>
        <style>table{border-collapse:collapse}th,td{border:1px solid #888;padding:4px 8px;text-align:left}</style>
      </head>
      <body>
        <h1>Accessibility Report</h1>
        <table>
          <tr><th scope="row">Document</th><td><xsl:value-of select="@name"/></td></tr>
          <tr><th scope="row">Standard</th><td><xsl:value-of select="@standardName"/></td></tr>
          <tr><th scope="row">Pages</th><td><xsl:value-of select="@pages"/></td></tr>
          <tr><th scope="row">Checkpoints</th><td><xsl:value-of select="@verifiers"/></td></tr>
          <tr><th scope="row">Created</th><td><xsl:value-of select="@timestamp"/></td></tr>
        </table>
        <h2>Checkpoints</h2>
        <table>
          <tr><th scope="col">Checkpoint</th><th scope="col">Status</th><th scope="col">Verified by</th></tr>
          <xsl:for-each select="Checkpoint">
            <tr>
              <td><xsl:value-of select="@name"/></td>
              <td>
                <xsl:choose>
                  <xsl:when test="@Completed='yes'">Passed</xsl:when>
                  <xsl:when test="@Completed='no'">Failed</xsl:when>
                  <xsl:otherwise>Not verified</xsl:otherwise>
                </xsl:choose>
              </td>
              <td><xsl:value-of select="@LastAuthor"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
