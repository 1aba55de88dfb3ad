#!/usr/bin/env bash
# Stands in for a GSM modem that sends SMS in PDU mode (the device behind 007's SerialPortAccessObject).
# Reads AT commands on stdin (socat connects it to a pseudo-terminal, see start.sh) and answers on stdout:
#   AT, AT+CMGF=0|1, AT+CSMP=..., AT+CSCS=...      -> OK
#   AT+CMGS=<n>                                     -> "> ", then the PDU up to Ctrl-Z
#   <PDU> Ctrl-Z                                    -> +CMGS: <reference> and OK when <n> is the PDU's length
#                                                      without the SMSC part, else +CMS ERROR: 304
#   anything else                                   -> ERROR
# Each PDU sent is appended as one line to the file given as the first argument.
# Usage: modem.sh PDU_FILE
set -u
pdu_file=$1
line=""
pdu_length=""
reference=0

answer() {
    printf '\r\n%s\r\n' "$@"
}

execute() {
    case "$1" in
        "") ;;
        AT|AT+CMGF=[01]|AT+CSMP=*|AT+CSCS=*)
            answer OK ;;
        AT+CMGS=[0-9]*)
            pdu_length=${1#AT+CMGS=}
            printf '\r\n> ' ;;
        *)
            answer ERROR ;;
    esac
}

submit() {
    local pdu=$1 length=$pdu_length
    pdu_length=""
    if [[ ! $pdu =~ ^([0-9A-F][0-9A-F])+$ ]] || [[ $(( ${#pdu} / 2 - 1 - 16#${pdu:0:2} )) != "$length" ]]; then
        answer "+CMS ERROR: 304"
        return
    fi
    echo "$pdu" >> "$pdu_file"
    reference=$(( (reference + 1) % 256 ))
    answer "+CMGS: $reference" OK
}

while IFS= read -r -n1 -d '' char; do
    if [[ -n $pdu_length ]]; then
        case "$char" in
            $'\x1a') submit "$line"; line="" ;;
            *) line+=$char ;;
        esac
    else
        case "$char" in
            $'\r'|$'\n') execute "$line"; line="" ;;
            *) line+=$char ;;
        esac
    fi
done
