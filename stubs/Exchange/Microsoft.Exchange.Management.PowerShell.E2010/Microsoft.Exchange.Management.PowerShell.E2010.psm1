# Stand-in for Exchange Server 2010's management snap-in, which can't be had here: a PowerShell
# module of the same name, loaded in its place by the PowerShell hosting stand-in. Only the
# commands and parameters that GraphEMS uses. Every result is computed from an organisation file:
# the path in $env:EXCHANGE_ORGANIZATION_FILE, else organization.json beside this module.

$file = $env:EXCHANGE_ORGANIZATION_FILE
if (-not $file) { $file = Join-Path $PSScriptRoot 'organization.json' }
$Organization = Get-Content -Raw -LiteralPath $file | ConvertFrom-Json

#an identity or recipient: its text is the name
class ExchangeId {
	[string]$Name
	ExchangeId([string]$name) { $this.Name = $name }
	[string] ToString() { return $this.Name }
}

#a size such as '10MB', or 'unlimited'; .Value is the size itself, as in Exchange's Unlimited<ByteQuantifiedSize>
class ExchangeSize : System.IComparable {
	static [System.Collections.Specialized.OrderedDictionary]$Units = [ordered]@{ GB = 1GB; MB = 1MB; KB = 1KB; B = 1 }
	[long]$Bytes = -1
	[object]$Value
	ExchangeSize([string]$text) {
		if ($text -eq 'unlimited') { return }
		if ($text -notmatch '^(\d+)\s*(B|KB|MB|GB)$') { throw "'$text' is not a size: give a number with B, KB, MB or GB, or 'unlimited'" }
		$this.Bytes = [long]$Matches[1] * [ExchangeSize]::Units[$Matches[2]]
		$this.Value = $this
	}
	[long] ToKB() { return [math]::Floor($this.Bytes / 1KB) }
	[long] ToMB() { return [math]::Floor($this.Bytes / 1MB) }
	[string] ToString() {
		if ($this.Bytes -lt 0) { return 'unlimited' }
		$unit = [ExchangeSize]::Units.Keys | Where-Object { $this.Bytes -ge [ExchangeSize]::Units[$_] } | Select-Object -First 1
		if (-not $unit) { $unit = 'B' }
		return '{0:0.#} {1} ({2} bytes)' -f ($this.Bytes / [ExchangeSize]::Units[$unit]), $unit, $this.Bytes
	}
	[bool] Equals([object]$other) { return $this.ToString() -eq "$other" }
	[int] GetHashCode() { return $this.Bytes.GetHashCode() }
	#unlimited is larger than any size
	[int] CompareTo([object]$other) {
		$mine = if ($this.Bytes -lt 0) { [long]::MaxValue } else { $this.Bytes }
		$theirs = if ($other.Bytes -lt 0) { [long]::MaxValue } else { $other.Bytes }
		return $mine.CompareTo($theirs)
	}
}

#a property of the file, or its default when the file leaves it out
function Read-Property($entry, [string]$name, $default) {
	if ($null -eq $entry.$name) { return $default }
	return $entry.$name
}

#names in the file, as recipients with .Name
function ConvertTo-ExchangeId($names) {
	return @($names | Where-Object { $_ } | ForEach-Object { [ExchangeId]::new($_) })
}

function Write-NotFound([string]$identity) {
	Write-Error "The operation couldn't be performed because object '$identity' couldn't be found."
}

#'unlimited' keeps every result, a number keeps that many
function Limit-Result([string]$ResultSize) {
	if ($ResultSize -eq 'unlimited') { return $input }
	return $input | Select-Object -First ([int]$ResultSize)
}

#every database of the organisation, each with its server's name
function Read-Database {
	foreach ($server in $Organization.Servers) {
		foreach ($database in $server.Databases) {
			$database | Add-Member -NotePropertyName Server -NotePropertyValue $server.Name -Force -PassThru
		}
	}
}

#every mailbox of the organisation, as Get-Mailbox shows it
function Read-Mailbox {
	foreach ($database in Read-Database) {
		foreach ($mailbox in $database.Mailboxes) {
			$forward = Read-Property $mailbox ForwardingAddress $null
			[pscustomobject]@{
				Identity = [ExchangeId]::new($mailbox.Name)
				Name = $mailbox.Name
				SamAccountName = Read-Property $mailbox SamAccountName $mailbox.Name
				PrimarySmtpAddress = Read-Property $mailbox PrimarySmtpAddress ''
				DisplayName = Read-Property $mailbox DisplayName $mailbox.Name
				Department = Read-Property $mailbox Department ''
				RecipientType = 'UserMailbox'
				Database = [ExchangeId]::new($database.Name)
				ServerName = $database.Server
				HiddenFromAddressListsEnabled = [bool](Read-Property $mailbox HiddenFromAddressListsEnabled $false)
				UseDatabaseQuotaDefaults = [bool](Read-Property $mailbox UseDatabaseQuotaDefaults $true)
				IssueWarningQuota = [ExchangeSize]::new((Read-Property $mailbox IssueWarningQuota 'unlimited'))
				ProhibitSendQuota = [ExchangeSize]::new((Read-Property $mailbox ProhibitSendQuota 'unlimited'))
				ProhibitSendReceiveQuota = [ExchangeSize]::new((Read-Property $mailbox ProhibitSendReceiveQuota 'unlimited'))
				MaxSendSize = [ExchangeSize]::new((Read-Property $mailbox MaxSendSize 'unlimited'))
				MaxReceiveSize = [ExchangeSize]::new((Read-Property $mailbox MaxReceiveSize 'unlimited'))
				RecipientLimits = [string](Read-Property $mailbox RecipientLimits 'unlimited')
				GrantSendOnBehalfTo = ConvertTo-ExchangeId $mailbox.GrantSendOnBehalfTo
				ForwardingAddress = if ($forward) { [ExchangeId]::new($forward) } else { $null }
				Permissions = $mailbox.Permissions
				Statistics = $mailbox.Statistics
			}
		}
	}
}

#every distribution group of the organisation, as Get-DistributionGroup shows it
function Read-DistributionGroup {
	foreach ($group in $Organization.DistributionGroups) {
		[pscustomobject]@{
			Identity = [ExchangeId]::new($group.Name)
			Name = $group.Name
			SamAccountName = Read-Property $group SamAccountName $group.Name
			PrimarySmtpAddress = Read-Property $group PrimarySmtpAddress ''
			Department = ''
			RecipientType = 'MailUniversalDistributionGroup'
			HiddenFromAddressListsEnabled = [bool](Read-Property $group HiddenFromAddressListsEnabled $false)
			MaxReceiveSize = [ExchangeSize]::new((Read-Property $group MaxReceiveSize 'unlimited'))
			AcceptMessagesOnlyFrom = ConvertTo-ExchangeId $group.AcceptMessagesOnlyFrom
			AcceptMessagesOnlyFromDLMembers = ConvertTo-ExchangeId $group.AcceptMessagesOnlyFromDLMembers
			RequireSenderAuthenticationEnabled = [bool](Read-Property $group RequireSenderAuthenticationEnabled $true)
			ManagedBy = ConvertTo-ExchangeId $group.ManagedBy
			Members = $group.Members
		}
	}
}

#a recipient found by its name, alias or address
function Find-Recipient($recipients, [string]$identity) {
	$found = $recipients | Where-Object { $identity -in @($_.Name, $_.SamAccountName, $_.PrimarySmtpAddress) } | Select-Object -First 1
	if (-not $found) { Write-NotFound $identity }
	return $found
}

function Get-MailboxServer {
	[CmdletBinding()]
	param()
	foreach ($server in $Organization.Servers) {
		[pscustomobject]@{ Identity = [ExchangeId]::new($server.Name); Name = $server.Name }
	}
}

function Get-MailboxDatabase {
	[CmdletBinding()]
	param([string]$Server)
	if ($Server -and $Server -notin $Organization.Servers.Name) { return Write-NotFound $Server }
	foreach ($database in Read-Database) {
		if (-not $Server -or $database.Server -eq $Server) {
			[pscustomobject]@{ Identity = [ExchangeId]::new($database.Name); Name = $database.Name; Server = [ExchangeId]::new($database.Server) }
		}
	}
}

function Get-Mailbox {
	[CmdletBinding()]
	param([string]$Server, [string]$Database, [string]$ResultSize = '1000')
	if ($Server -and $Server -notin $Organization.Servers.Name) { return Write-NotFound $Server }
	if ($Database -and $Database -notin (Read-Database).Name) { return Write-NotFound $Database }
	Read-Mailbox | Where-Object { (-not $Server -or $_.ServerName -eq $Server) -and (-not $Database -or $_.Database.Name -eq $Database) } | Limit-Result $ResultSize
}

function Get-MailboxPermission {
	[CmdletBinding()]
	param([Parameter(Mandatory, ValueFromPipelineByPropertyName)][string]$Identity)
	process {
		$mailbox = Find-Recipient (Read-Mailbox) $Identity
		foreach ($permission in $mailbox.Permissions) {
			[pscustomobject]@{
				Identity = $mailbox.Identity
				User = $permission.User
				AccessRights = @(Read-Property $permission AccessRights 'FullAccess')
				IsInherited = [bool](Read-Property $permission IsInherited $false)
				Deny = [bool](Read-Property $permission Deny $false)
			}
		}
	}
}

#the statistics of the mailboxes that have them in the file
function Get-MailboxStatistics {
	[CmdletBinding()]
	param([Parameter(Mandatory, ParameterSetName = 'Server')][string]$Server, [Parameter(Mandatory, ParameterSetName = 'Database')][string]$Database)
	foreach ($mailbox in (Get-Mailbox @PSBoundParameters -ResultSize unlimited)) {
		$statistics = $mailbox.Statistics
		if ($statistics) {
			$logon = Read-Property $statistics LastLogonTime $null
			[pscustomobject]@{
				DisplayName = $mailbox.DisplayName
				Database = $mailbox.Database
				ItemCount = [int](Read-Property $statistics ItemCount 0)
				TotalItemSize = [ExchangeSize]::new((Read-Property $statistics TotalItemSize '0B'))
				StorageLimitStatus = Read-Property $statistics StorageLimitStatus $null
				LastLogonTime = if ($logon) { [datetime]$logon } else { $null }
			}
		}
	}
}

function Get-DistributionGroup {
	[CmdletBinding()]
	param([string]$ResultSize = '1000')
	Read-DistributionGroup | Limit-Result $ResultSize
}

function Get-DistributionGroupMember {
	[CmdletBinding()]
	param([Parameter(Mandatory)][string]$Identity, [string]$ResultSize = '1000')
	$group = Find-Recipient (Read-DistributionGroup) $Identity
	if ($group) {
		$recipients = @(Read-Mailbox) + @(Read-DistributionGroup)
		$group.Members | ForEach-Object { Find-Recipient $recipients $_ } | Limit-Result $ResultSize
	}
}

Export-ModuleMember -Function Get-MailboxServer, Get-MailboxDatabase, Get-Mailbox, Get-MailboxPermission, Get-MailboxStatistics, Get-DistributionGroup, Get-DistributionGroupMember
