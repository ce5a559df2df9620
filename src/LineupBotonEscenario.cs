/*
 * Stage button on the lineup screen: it stays locked until the player's achievement total reaches
 * its threshold, and once unlocked it asks the parent LineupController to list its stage's bands.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineupBotonEscenario : MonoBehaviour
{
    public void SetText(string NombreEscenario)
    {
        this.txtGrupoCerrado.text = NombreEscenario + " REQUIERE " + this.TotalLogrosParaDesbloquear.ToString() + " LOGROS";
        this.txtGrupoAbierto.text = NombreEscenario;
    }

    public void PerformAction()
    {
        if (!this._isActive)
        {
            return;
        }
        // Other buttons' highlights are cleared before this button's own highlight is set,
        // otherwise it would be switched off too.
        this.myParent.ClearSelected();
        this.myParent.ShowLineup(this.IDEscenario, this.TotalLogrosParaDesbloquear);
        this.objSeleccionado.SetActive(true);
    }

    public void DesbloquearLineup(int LogrosActuales)
    {
        // The threshold is inclusive, so 60 achievements unlock a button that needs 60.
        if (LogrosActuales >= this.TotalLogrosParaDesbloquear)
        {
            this._isActive = true;
        }
        else
        {
            this._isActive = false;
        }
        this.objDesbloqueado.SetActive(this._isActive);
        this.objBloqueado.SetActive(!this._isActive);
    }

    public LineupController myParent;

    public int IDEscenario;

    public int TotalLogrosParaDesbloquear;

    public GameObject objBloqueado;

    public GameObject objDesbloqueado;

    public GameObject objSeleccionado;

    public Text txtGrupoAbierto;

    public Text txtGrupoCerrado;

    private bool _isActive;
}
