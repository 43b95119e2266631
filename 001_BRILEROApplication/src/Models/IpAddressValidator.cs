/*
 * Validates one entry of the network address list in two passes that run in order. Validate1
 * accepts the text when it has one of the allowed shapes. Validate2 then takes the numbers from
 * the matching pattern and checks their values. A host name is accepted only when it is not made
 * purely of digits and dots, so text such as 1.2.3 is rejected rather than taken as a name.
 * Validate2 depends on Validate1 having passed: it reads Value without a null check and treats any
 * text that is not address-shaped as a valid name.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// Checks a network address entry in two steps: its form (IPv4 address, CIDR block a.b.c.d/n,
    /// range a.b.c.d-e.f.g.h, or endpoint name), then its values (octets, prefix, range order and
    /// size, at most 65536 addresses).
    /// </summary>
    public class IpAddressValidator
    {
        #region Fields

        /// <summary>
        /// Four captured groups of one to three digits each; a value such as 300 passes here and is
        /// caught by Validate2.
        /// </summary>
        private const string Octets = @"(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})";
        private static readonly Regex Address = new Regex("^" + Octets + "$");
        private static readonly Regex Block = new Regex("^" + Octets + @"/(\d{1,2})$");
        private static readonly Regex Range = new Regex("^" + Octets + @"\s*-\s*" + Octets + "$");
        private static readonly Regex HostName = new Regex(@"^(?=.{1,253}$)[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*$");
        private const long MaxAddresses = 65536;

        #endregion

        #region Public methods

        /// <summary>
        /// Checks the form of the entry.
        /// </summary>
        public bool Validate1(IpAddressWrapper wrapper, out string message)
        {
            var value = (wrapper.Value ?? string.Empty).Trim();
            message = null;
            if (value.Length == 0)
            {
                message = "Please enter a network address";
                return false;
            }
            if (Address.IsMatch(value) || Block.IsMatch(value) || Range.IsMatch(value)
                || (HostName.IsMatch(value) && !value.All(c => char.IsDigit(c) || c == '.')))
            {
                return true;
            }
            message = string.Format("\"{0}\" is not an IP address, CIDR block, address range or endpoint name", value);
            return false;
        }

        /// <summary>
        /// Checks the values of an entry whose form passed Validate1.
        /// </summary>
        public bool Validate2(IpAddressWrapper wrapper, out string message)
        {
            var value = wrapper.Value.Trim();
            message = null;
            var match = Range.Match(value);
            if (!match.Success)
            {
                match = Block.Match(value);
            }
            if (!match.Success)
            {
                match = Address.Match(value);
            }
            if (!match.Success)
            {
                return true;
            }

            // Groups[0] is the whole match, so skipping it leaves 4 numbers for an address, 5 for
            // a block (the last is the prefix) and 8 for a range; the checks below tell the forms
            // apart by this count.
            var numbers = match.Groups.Cast<Group>().Skip(1).Select(g => long.Parse(g.Value)).ToArray();
            if ((numbers.Length == 5 ? numbers.Take(4) : numbers).Any(n => n > 255))
            {
                message = "Each part of an IP address must be between 0 and 255";
                return false;
            }
            // A /16 block holds 2^16 = 65536 addresses, so this lower bound keeps blocks within
            // the same ceiling as ranges.
            if (numbers.Length == 5 && (numbers[4] < 16 || numbers[4] > 32))
            {
                message = "The network prefix of a CIDR block must be between /16 and /32";
                return false;
            }
            if (numbers.Length == 8)
            {
                var first = numbers.Take(4).Aggregate(0L, (a, n) => a * 256 + n);
                var last = numbers.Skip(4).Aggregate(0L, (a, n) => a * 256 + n);
                if (first > last)
                {
                    message = "The first address of a range must not be greater than the last";
                    return false;
                }
                if (last - first + 1 > MaxAddresses)
                {
                    message = string.Format("An address range may hold at most {0} addresses", MaxAddresses);
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
