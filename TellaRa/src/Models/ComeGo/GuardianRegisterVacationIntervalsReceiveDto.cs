/*
 * Incoming guardian vacation interval with a date, optional entry and exit times, and a coming
 * flag.
 */
using System;
namespace TellaRa.Models.ComeGo;

public class GuardianRegisterVacationIntervalsReceiveDto
{
    public DateTime Date { get; set; }

    public DateTime? EntryTime { get; set; }

    public DateTime? ExitTime { get; set; }

    public bool IsComing { get; set; }
}
